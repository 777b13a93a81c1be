// Stand-in for the frame's system device: editing a topology, the topology services run around its application and the device modules it loads, its notifications.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using RENLAVO.SysDev.System;

namespace RENLAVO.SysDev.Architecture
{
    public partial class DeviceBrick
    {
        /// <summary>While false, the device's changes are not told to the FDT frame.</summary>
        public bool NotifyFDTEnabled { get; set; } = true;

        /// <summary>The device's synchronous services of a kind.</summary>
        internal List<T> SynchronousServicesOf<T>()
        {
            return synchronousServices.Values.OfType<T>().ToList();
        }
    }

    /// <summary>The devices (key → module path) that a topology update unloads and loads.</summary>
    public class TopologyUpdate
    {
        public Dictionary<string, string> DevicesToBeUnloaded { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> DevicesToBeLoaded { get; } = new Dictionary<string, string>();
    }

    public partial class SystemDeviceBrick
    {
        public const string ModuleToLoadAttribute = "DeviceModuleToLoad";
        public const string ModuleDescriptionFile = "Module.xml";
        /// <summary>The device module loaded for each device key ("DEV#Drive$DEV#Ethernet" → data\OpalDtm.Emb.Ethernet).</summary>
        public Dictionary<string, string> LoadedModules { get; } = new Dictionary<string, string>();

        /// <summary>Starts an edit of the topology: the topology being edited (System_Temp) is set from the current one.</summary>
        public void PrepareForEditTopology(bool editing)
        {
            IModel topology = ParametersManager?.GetModel("Topology");
            IConfiguration current = topology?.GetConfiguration("System_Current");
            IConfiguration edited = topology?.GetConfiguration("System_Temp");
            if (current != null && edited != null)
            {
                Copy(current, edited, "_Current", "_Temp");
            }
        }

        /// <summary>
        /// Before the edited topology becomes the current one: it is copied to System_New; with a reload the modules of
        /// its devices are chosen again (GetDevicesModulesToLoad); a device whose modules differ from the current ones is
        /// unloaded and loaded; the topology services may change that, then the modules are loaded.
        /// </summary>
        private TopologyUpdate BeforeTopologyUpdate(IModel topology, bool reloadModules)
        {
            var update = new TopologyUpdate();
            if (reloadModules && GetService(GetDevicesModulesToLoad.GetDevicesModulesToLoadId) is GetDevicesModulesToLoad modulesToLoad && modulesToLoad.BeforeExecute())
            {
                modulesToLoad.Execute();
                modulesToLoad.EndExecute();
            }
            IConfiguration edited = topology?.GetConfiguration("System_Temp");
            IConfiguration current = topology?.GetConfiguration("System_Current");
            IConfiguration next = topology?.GetConfiguration("System_New");
            if (edited != null && next != null)
            {
                Copy(edited, next, "_Temp", "_New");
            }
            if (edited != null && current != null)
            {
                CompareModules(edited, current, null, update);
            }
            foreach (TopologyService service in TopologyServices())
            {
                service.BeforeTopologyUpdate(update.DevicesToBeUnloaded, update.DevicesToBeLoaded);
            }
            foreach (string device in update.DevicesToBeUnloaded.Keys)
            {
                LoadedModules.Remove(device);
            }
            foreach (KeyValuePair<string, string> device in update.DevicesToBeLoaded.Where(d => !string.IsNullOrEmpty(d.Value)))
            {
                LoadModule(device.Key, device.Value);
            }
            return update;
        }

        private void AfterTopologyUpdate(TopologyUpdate update)
        {
            foreach (TopologyService service in TopologyServices())
            {
                service.AfterTopologyUpdate(update.DevicesToBeUnloaded, update.DevicesToBeLoaded);
            }
        }

        private IEnumerable<TopologyService> TopologyServices()
        {
            return SynchronousServicesOf<TopologyService>();
        }

        /// <summary>Each configuration with a DeviceModuleToLoad list stands for a device: "Drive_Temp|OB1_Temp" is DEV#Drive$DEV#OB1.</summary>
        private static void CompareModules(IConfiguration edited, IConfiguration current, string device, TopologyUpdate update)
        {
            IAttribute editedModules = edited.GetAttribute(ModuleToLoadAttribute);
            IAttribute currentModules = current.GetAttribute(ModuleToLoadAttribute);
            if (device != null && editedModules != null && editedModules.AsString() != currentModules?.AsString())
            {
                update.DevicesToBeUnloaded[device] = FirstModule(currentModules);
                update.DevicesToBeLoaded[device] = FirstModule(editedModules);
            }
            foreach (IConfiguration subConfiguration in edited.GetSubConfigurations())
            {
                string name = subConfiguration.Id.Replace("_Temp", string.Empty);
                IConfiguration currentSubConfiguration = current.GetSubConfiguration(name + "_Current");
                if (currentSubConfiguration != null)
                {
                    CompareModules(subConfiguration, currentSubConfiguration, device == null ? "DEV#" + name : device + "$DEV#" + name, update);
                }
            }
        }

        private static string FirstModule(IAttribute modules)
        {
            return (modules?.AsObject() as IEnumerable<string>)?.FirstOrDefault() ?? string.Empty;
        }

        /// <summary>Loads a module for a device: its folder in data\ holds Module.xml, which names the module and the devices it serves.</summary>
        private void LoadModule(string device, string modulePath)
        {
            string description = Path.Combine(kernel.GetFullAbsoluteDataPath(modulePath), ModuleDescriptionFile);
            var module = new XmlDocument();
            if (!File.Exists(description))
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Error, "No device module " + modulePath);
                return;
            }
            module.Load(description);
            string devices = module.DocumentElement.GetAttribute("devices");
            if (!devices.Split(' ').Contains(device))
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Error, "The module " + modulePath + " does not serve " + device);
                return;
            }
            LoadedModules[device] = modulePath;
        }
    }
}
