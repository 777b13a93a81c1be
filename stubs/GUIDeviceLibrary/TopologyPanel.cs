// Stand-in for the GUI device library's topology panel: the business presenter of a topology panel.
using GUIManager.Presenters;
using RENLAVO.SysDev.Architecture;

namespace GUIDeviceLibrary.TopologyPanel2
{
    /// <summary>The business side of a topology panel; it knows the system device (the root of the topology) it edits.</summary>
    public partial class TopologyBusinessPresenter : BaseBusinessPresenter
    {
        protected ISystemDevice systemDevice;

        public override bool InitializePresenter(string id)
        {
            systemDevice = kernel?.ElementsProvider.GetElements<SystemDeviceBrick>().Find(device => device.ParentDevice == null);
            return base.InitializePresenter(id);
        }
    }
}
