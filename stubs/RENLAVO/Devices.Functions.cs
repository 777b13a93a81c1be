// Stand-in for the frame's device bricks: the functions manager of a device, the GUI manager and the topology state.
using System.Linq;
using DD.FM.Architecture;
using GUIManager.Architecture;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>The system device as the parameters managers see it.</summary>
    public interface ISystemDevice
    {
        bool IsTopologyInitialized { get; }
        bool IsLoadingTranslations { get; }
    }

    public partial class DeviceBrick
    {
        /// <summary>The functions manager that enables and disables this device's functions.</summary>
        public FunctionsManagerBrick FunctionManager
        {
            get { return kernel.ElementsProvider.GetElements<FunctionsManagerBrick>().FirstOrDefault(); }
        }
    }

    public partial class SystemDeviceBrick : ISystemDevice
    {
        /// <summary>Set by the frame once the topology has been applied to the devices.</summary>
        public bool IsTopologyInitialized { get; set; }

        /// <summary>Set while the frame loads the texts of another language.</summary>
        public bool IsLoadingTranslations { get; set; }

        /// <summary>The GUI manager that the panels' functional properties go through.</summary>
        public GUIManagerBrick guiManager
        {
            get { return kernel.ElementsProvider.GetElements<GUIManagerBrick>().FirstOrDefault(); }
        }
    }
}
