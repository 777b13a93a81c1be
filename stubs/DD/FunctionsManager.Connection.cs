// Stand-in for the frame's functions manager: complex dialogs shown without a border, and functions run by their id.
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace DD.FM.Architecture
{
    public partial class FunctionsManagerBrick
    {
        /// <summary>The dialog registered under this id, shown and answered as DisplayComplexDialogBox shows it.</summary>
        public object[] DisplayComplexDialogBoxNoBorder(string dialogId, params object[] userData)
        {
            return DisplayComplexDialogBox(dialogId, userData);
        }

        /// <summary>Starts the function of that id (an asynchronous service of the system device); false when there is none.</summary>
        public bool ExecuteFunctionId(string functionId, IAsynchronousServiceLauncher launcher)
        {
            IDeviceBrick system = kernel.ElementsProvider.GetElements<SystemDeviceBrick>().Find(device => device.ParentDevice == null);
            return system != null && system.AsynchronousServiceExists(functionId) && system.ExecuteAsynchronousDeviceService(functionId, launcher, null);
        }
    }
}
