// Stand-in for the frame's device bricks: the device tree, each device's parameters managers, its protocols
// manager and the services it runs by id.
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using RENLAVO.ProtMgr.Architecture;

namespace RENLAVO.SysDev.Architecture
{
    public partial interface IDeviceBrick : IServiceOwner
    {
        string Id { get; }
        IDeviceBrick ParentDevice { get; }
        Dictionary<string, IDeviceBrick> SubDevices { get; }
        IParametersManagerPort ParametersManager { get; }
        IParametersManagerPort ExtraDataParametersManager { get; }
        IProtocolsManagerPort ProtocolsManager { get; }
        bool SynchronousServiceExists(string serviceId);
        bool AsynchronousServiceExists(string serviceId);
        bool InitSynchronousDeviceService(string serviceId, params object[] arguments);
        object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments);
        void EndSynchronousDeviceService(string serviceId, params object[] arguments);
        bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher launcher, object[] arguments);
        void StopAsynchronousDeviceService(string serviceId);
    }

    /// <summary>A device of the topology: created by the host from the device description.</summary>
    public partial class DeviceBrick : IDeviceBrick, IAccessible
    {
        protected IKernel kernel;
        public IParametersManagerPort parametersManager;
        public IParametersManagerPort extraDataParametersManager;
        public IProtocolsManagerPort protocolsManager;

        private readonly Dictionary<string, SynchronousService> synchronousServices = new Dictionary<string, SynchronousService>();
        private readonly Dictionary<string, AsynchronousService> asynchronousServices = new Dictionary<string, AsynchronousService>();
        private readonly HashSet<string> initialized = new HashSet<string>();

        public DeviceBrick(IKernel kernel, string id, IDeviceBrick parentDevice)
        {
            this.kernel = kernel;
            Id = id;
            ParentDevice = parentDevice;
            SubDevices = new Dictionary<string, IDeviceBrick>();
        }

        public string Id { get; private set; }

        /// <summary>The id under which the elements provider holds this device.</summary>
        public string ElementId { get; set; }

        public IKernel Kernel { get { return kernel; } }

        public IDeviceBrick ParentDevice { get; private set; }

        public Dictionary<string, IDeviceBrick> SubDevices { get; private set; }

        public IParametersManagerPort ParametersManager { get { return parametersManager; } }

        public IParametersManagerPort ExtraDataParametersManager { get { return extraDataParametersManager; } }

        public IProtocolsManagerPort ProtocolsManager { get { return protocolsManager; } }

        public IProtocolsManagerPort ProtocolManager { get { return protocolsManager; } }

        public void RegisterService(string serviceId, object service)
        {
            if (service is SynchronousService synchronous) synchronousServices[serviceId] = synchronous;
            if (service is AsynchronousService asynchronous) asynchronousServices[serviceId] = asynchronous;
        }

        public object GetService(string serviceId)
        {
            SynchronousService synchronous;
            AsynchronousService asynchronous;
            if (synchronousServices.TryGetValue(serviceId, out synchronous)) return synchronous;
            return asynchronousServices.TryGetValue(serviceId, out asynchronous) ? asynchronous : null;
        }

        public bool SynchronousServiceExists(string serviceId)
        {
            return serviceId != null && synchronousServices.ContainsKey(serviceId);
        }

        public bool AsynchronousServiceExists(string serviceId)
        {
            return serviceId != null && asynchronousServices.ContainsKey(serviceId);
        }

        /// <summary>BeforeExecute of the service; its result says whether it may run.</summary>
        public bool InitSynchronousDeviceService(string serviceId, params object[] arguments)
        {
            SynchronousService service;
            if (serviceId == null || !synchronousServices.TryGetValue(serviceId, out service)) return false;
            bool ready = service.BeforeExecute();
            lock (initialized)
            {
                if (ready) initialized.Add(serviceId); else initialized.Remove(serviceId);
            }
            return ready;
        }

        /// <summary>DoExecute of the service (BeforeExecute first when Init was not called); null when refused.</summary>
        public object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments)
        {
            SynchronousService service;
            if (serviceId == null || !synchronousServices.TryGetValue(serviceId, out service)) return null;
            bool wasInitialized;
            lock (initialized) wasInitialized = initialized.Contains(serviceId);
            if (!wasInitialized && !service.BeforeExecute()) return null;
            return service.Execute(arguments ?? new object[0]);
        }

        /// <summary>EndExecute of the service (a launcher stops what it started).</summary>
        public void EndSynchronousDeviceService(string serviceId, params object[] arguments)
        {
            SynchronousService service;
            if (serviceId == null || !synchronousServices.TryGetValue(serviceId, out service)) return;
            lock (initialized) initialized.Remove(serviceId);
            service.EndExecute();
        }

        public bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher launcher, object[] arguments)
        {
            AsynchronousService service;
            return serviceId != null && asynchronousServices.TryGetValue(serviceId, out service) && service.Start(launcher, serviceId, arguments);
        }

        public void StopAsynchronousDeviceService(string serviceId)
        {
            AsynchronousService service;
            if (serviceId != null && asynchronousServices.TryGetValue(serviceId, out service)) service.Stop();
        }
    }

    /// <summary>The system device: the root of the topology.</summary>
    public partial class SystemDeviceBrick : DeviceBrick
    {
        public SystemDeviceBrick(IKernel kernel, string id)
            : base(kernel, id, null)
        {
        }
    }
}
