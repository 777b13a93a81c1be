// Stand-in for the frame's system topology services: the hooks around a topology update, the choice of device modules and the update of the topology from the drive.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>One criterion of a module: the attribute at the path must hold one of the accepted values.</summary>
    public class TopologyParameter
    {
        public TopologyParameter(string attributePath, List<string> acceptedValues)
        {
            AttributePath = attributePath;
            AcceptedValues = acceptedValues ?? new List<string>();
        }

        public string AttributePath { get; private set; }

        public List<string> AcceptedValues { get; private set; }

        /// <summary>A missing attribute matches none of the values.</summary>
        public bool Matches(IParametersManagerPort port)
        {
            IAttribute attribute = port?.GetAttribute(AttributePath);
            return attribute != null && AcceptedValues.Contains(attribute.AsString());
        }
    }

    /// <summary>The criteria of a module: it is chosen when all of them match.</summary>
    public class TopologyConfiguration
    {
        public TopologyConfiguration(IEnumerable parameters)
        {
            Parameters = (parameters ?? new TopologyParameter[0]).OfType<TopologyParameter>().ToList();
        }

        public List<TopologyParameter> Parameters { get; private set; }

        public bool Matches(IParametersManagerPort port)
        {
            return Parameters.All(parameter => parameter.Matches(port));
        }
    }

    /// <summary>A device module (a folder of data\) and the attribute that names the modules to load for its device.</summary>
    public class TopologyModule
    {
        public const string ModulesFolder = @"data\";

        public TopologyModule(string moduleName, string moduleToLoadPath, TopologyConfiguration configuration)
        {
            ModuleName = moduleName;
            ModuleToLoadPath = moduleToLoadPath;
            Configuration = configuration;
        }

        public string ModuleName { get; private set; }

        public string ModuleToLoadPath { get; private set; }

        public TopologyConfiguration Configuration { get; private set; }

        /// <summary>The module's path as the topology names it: data\&lt;module&gt;.</summary>
        public string ModulePath
        {
            get { return ModulesFolder + ModuleName; }
        }
    }

    /// <summary>The hooks the frame runs on the system device before and after it applies a topology.</summary>
    public abstract class TopologyService : SynchronousService
    {
        public const string TopologyServiceId = "TopologyService";

        protected TopologyService(IServiceOwner serviceOwner)
            : base(TopologyServiceId, serviceOwner)
        {
        }

        /// <summary>Before the update: the devices (key → module path) to unload and to load may still be changed.</summary>
        protected internal virtual void BeforeTopologyUpdate(Dictionary<string, string> devicesToBeUnloaded, Dictionary<string, string> devicesToBeLoaded)
        {
        }

        /// <summary>After the update: the devices that were unloaded and loaded.</summary>
        protected internal virtual void AfterTopologyUpdate(Dictionary<string, string> unloadedDevices, Dictionary<string, string> loadedDevices)
        {
        }
    }

    /// <summary>
    /// Chooses the device modules of the topology being edited: each registered module whose criteria all match is
    /// written, as data\&lt;module&gt;, into the DeviceModuleToLoad list of its device; the result is those lists by path.
    /// </summary>
    public abstract class GetDevicesModulesToLoad : SynchronousService
    {
        public const string GetDevicesModulesToLoadId = "GetDevicesModulesToLoad";

        protected readonly List<TopologyModule> topologyModulesList = new List<TopologyModule>();
        protected IDeviceBrick systemDevice;

        protected GetDevicesModulesToLoad(IDeviceBrick serviceOwner)
            : base(GetDevicesModulesToLoadId, serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        /// <summary>Fills topologyModulesList with the candidate modules.</summary>
        protected abstract void RegisterTopologyData();

        protected override object[] DoExecute(params object[] arguments)
        {
            if (topologyModulesList.Count == 0)
            {
                RegisterTopologyData();
            }
            IParametersManagerPort port = systemDevice?.ParametersManager;
            var modulesByPath = new Dictionary<string, List<string>>();
            foreach (TopologyModule module in topologyModulesList)
            {
                List<string> modules;
                if (!modulesByPath.TryGetValue(module.ModuleToLoadPath, out modules))
                {
                    modules = new List<string>();
                    modulesByPath[module.ModuleToLoadPath] = modules;
                }
                if (module.Configuration.Matches(port) && !modules.Contains(module.ModulePath))
                {
                    modules.Add(module.ModulePath);
                }
            }
            foreach (KeyValuePair<string, List<string>> modules in modulesByPath)
            {
                port?.GetAttribute(modules.Key)?.ChangeFrom(this, modules.Value, true);
            }
            return new object[] { modulesByPath };
        }
    }

    /// <summary>
    /// Updates the topology from the drive: the argument is [[isChecksum, CheckTopologyResponse]]; the response says
    /// whether the drive matched the topology (IsTopologyMatch) before UpdateTopologyData runs. Without a response, the
    /// device's CheckPhysicalTopology runs first, as the frame runs it before an update. The result is [bool].
    /// </summary>
    public abstract class UpdateTopologyFromPhysical : SynchronousService
    {
        public const string CheckPhysicalTopologyId = "CheckPhysicalTopology";

        protected readonly SystemDeviceBrick systemDevice;
        protected readonly IParametersManagerPort parametersManager;
        protected readonly IProtocolsManagerPort protocolsManager;

        protected UpdateTopologyFromPhysical(string serviceId, IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
            systemDevice = serviceOwner as SystemDeviceBrick;
            parametersManager = systemDevice?.ParametersManager;
            protocolsManager = (serviceOwner as IDeviceBrick)?.ProtocolsManager;
        }

        /// <summary>True when the drive matched the project's topology, as the check that ran before says.</summary>
        protected bool IsTopologyMatch { get; private set; }

        public abstract bool UpdateTopologyData(object[] updateTopoArguments);

        protected override object[] DoExecute(params object[] arguments)
        {
            object response = (arguments != null && arguments.Length > 0 ? arguments[0] as object[] : null)?.Skip(1).FirstOrDefault();
            var device = ServiceOwner as IDeviceBrick;
            if (response == null && device != null && device.InitSynchronousDeviceService(CheckPhysicalTopologyId))
            {
                response = device.ExecuteSynchronousDeviceService(CheckPhysicalTopologyId)?.FirstOrDefault();
                device.EndSynchronousDeviceService(CheckPhysicalTopologyId);
                arguments = new object[] { new object[] { false, response } };
            }
            object match = response?.GetType().GetProperty("TopologyMatch")?.GetValue(response);
            IsTopologyMatch = match is bool && (bool)match;
            return new object[] { UpdateTopologyData(arguments) };
        }
    }
}
