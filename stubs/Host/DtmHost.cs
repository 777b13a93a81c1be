// Stand-in for the DTM frame's start-up: builds the kernel, the device tree, the parameters managers and the
// services from the device description in data/, joined to the simulated drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using Drive;
using ParametersManager.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

namespace Host
{
    public partial class DtmHost
    {
        public const string DescriptionFile = "DeviceDescription.xml";

        private DtmHost(Kernel kernel, SimulatedDrive drive)
        {
            Kernel = kernel;
            Drive = drive;
        }

        public Kernel Kernel { get; private set; }
        public SimulatedDrive Drive { get; private set; }
        public SystemDeviceBrick SystemDevice { get; private set; }

        /// <summary>The data folder beside the program.</summary>
        public static string DefaultDataFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"); }
        }

        /// <summary>Creates everything the device description names, in the frame's order, then opens a new project
        /// (LoadData on every parameters manager) and applies the topology.</summary>
        public static DtmHost Start(string dataFolder, SimulatedDrive drive)
        {
            var description = new XmlDocument();
            description.Load(Path.Combine(dataFolder, DescriptionFile));
            XmlElement root = description.DocumentElement;
            var host = new DtmHost(new Kernel(root.GetAttribute("domain"), dataFolder), drive ?? new SimulatedDrive());
            XmlElement system = (XmlElement)root.SelectSingleNode("SystemDevice");
            host.SystemDevice = new SystemDeviceBrick(host.Kernel, system.GetAttribute("id"));
            var bricks = new List<ParametersManagerBrick>();
            host.Build(host.SystemDevice, system, bricks);
            foreach (XmlElement element in root.SelectNodes("ParametersManager"))
            {
                host.CreateBrick(element, null, bricks);
            }
            foreach (XmlElement element in root.SelectNodes("Element"))
            {
                host.Kernel.ElementsProvider.RegisterElement(host.Expand(element.GetAttribute("id")), host.Create(element.GetAttribute("class"), host.Kernel));
            }
            foreach (ParametersManagerBrick brick in bricks)
            {
                brick.Init();
            }
            host.CreateServices(host.SystemDevice, system);
            foreach (XmlElement element in root.SelectNodes("InternalService"))
            {
                IDeviceBrick owner = host.Device(element.GetAttribute("owner"));
                host.Kernel.ServicesManager.RegisterInternalService(element.GetAttribute("id"), (SynchronousService)host.Create(element.GetAttribute("class"), owner, element.GetAttribute("id")));
            }
            foreach (ParametersManagerBrick brick in bricks)
            {
                brick.LoadData(description.CreateElement("ProjectData"));
            }
            host.SystemDevice.PrepareForEditTopology(true);
            host.SystemDevice.ApplyTopology(false);
            return host;
        }

        private string Expand(string text)
        {
            return text.Replace("{domain}", Kernel.DomainId);
        }

        private void Build(DeviceBrick device, XmlElement element, List<ParametersManagerBrick> bricks)
        {
            device.ElementId = Expand(element.GetAttribute("element"));
            Kernel.ElementsProvider.RegisterElement(device.ElementId, device);
            device.protocolsManager = new ProtocolsManagerPort(Drive, element.GetAttribute("protocol"));
            XmlElement parameters = (XmlElement)element.SelectSingleNode("ParametersManager");
            if (parameters != null)
            {
                device.parametersManager = CreateBrick(parameters, device, bricks).parameterManagerPort;
            }
            XmlElement extraData = (XmlElement)element.SelectSingleNode("ExtraData");
            if (extraData != null)
            {
                device.extraDataParametersManager = CreateBrick(extraData, device, bricks).parameterManagerPort;
            }
            foreach (XmlElement child in element.SelectNodes("Device"))
            {
                var subDevice = new DeviceBrick(Kernel, child.GetAttribute("id"), device);
                device.SubDevices[child.GetAttribute("key")] = subDevice;
                Build(subDevice, child, bricks);
            }
        }

        private ParametersManagerBrick CreateBrick(XmlElement element, DeviceBrick device, List<ParametersManagerBrick> bricks)
        {
            string className = element.GetAttribute("class");
            var brick = className.Length > 0 ? (ParametersManagerBrick)Activator.CreateInstance(FindType(className)) : new ParametersManagerBrick();
            brick.Attach(Kernel, Expand(element.GetAttribute("element")));
            Kernel.ElementsProvider.RegisterElement(brick.Id, brick);
            var configuration = new XmlDocument();
            configuration.AppendChild(configuration.ImportNode(element, true));
            brick.LoadConfiguration(configuration);
            bricks.Add(brick);
            return brick;
        }

        private void CreateServices(DeviceBrick device, XmlElement element)
        {
            foreach (XmlElement service in element.SelectNodes("Service"))
            {
                device.RegisterService(service.GetAttribute("id"), Create(service.GetAttribute("class"), device, service.GetAttribute("id")));
            }
            foreach (XmlElement child in element.SelectNodes("Device"))
            {
                CreateServices((DeviceBrick)device.SubDevices[child.GetAttribute("key")], child);
            }
        }

        /// <summary>Creates a class by name: with its owner alone, with (id, owner), or with no argument.</summary>
        private object Create(string className, object owner, string id = null)
        {
            Type type = FindType(className);
            foreach (ConstructorInfo constructor in type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                ParameterInfo[] parameters = constructor.GetParameters();
                if (parameters.Length == 1 && owner != null && parameters[0].ParameterType.IsInstanceOfType(owner))
                {
                    return constructor.Invoke(new[] { owner });
                }
            }
            foreach (ConstructorInfo constructor in type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                ParameterInfo[] parameters = constructor.GetParameters();
                if (parameters.Length == 2 && parameters[0].ParameterType == typeof(string) && parameters[1].ParameterType.IsInstanceOfType(owner))
                {
                    return constructor.Invoke(new[] { id, owner });
                }
            }
            return Activator.CreateInstance(type, true);
        }

        public static Type FindType(string className)
        {
            Assembly.Load("OpalDtm");
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null) throw new TypeLoadException("No class " + className);
            return type;
        }

        /// <summary>A device by its keys from the system device ("Drive", "Drive/Ethernet"), "System", or its element id.</summary>
        public DeviceBrick Device(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "System") return SystemDevice;
            if (Kernel.ElementsProvider.GetElement(Expand(name)) is DeviceBrick byId) return byId;
            IDeviceBrick device = SystemDevice;
            foreach (string key in name.Split('/'))
            {
                if (device == null || !device.SubDevices.TryGetValue(key, out device)) return null;
            }
            return device as DeviceBrick;
        }

        /// <summary>Runs a device service through its whole cycle (Init, Execute, End); an asynchronous one is started.</summary>
        public object[] RunService(DeviceBrick device, string serviceId, object[] arguments, IAsynchronousServiceLauncher launcher = null)
        {
            if (device.AsynchronousServiceExists(serviceId))
            {
                return new object[] { device.ExecuteAsynchronousDeviceService(serviceId, launcher, arguments) };
            }
            if (!device.InitSynchronousDeviceService(serviceId, arguments))
            {
                return null;
            }
            try
            {
                return device.ExecuteSynchronousDeviceService(serviceId, arguments);
            }
            finally
            {
                device.EndSynchronousDeviceService(serviceId);
            }
        }

        /// <summary>An element by path, with "{domain}" standing for the kernel's domain.</summary>
        public object Element(string path)
        {
            return Kernel.ElementsProvider.GetElement(Expand(path));
        }
    }
}
