// Stand-in for the HMI device library's topology panel: the HMI presenter of a topology panel.
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.UIPresenter;

namespace HMIDeviceLibrary.TopologyPanel
{
    /// <summary>The HMI side of a topology panel: its requests go to the panel's business presenter, its events come back.</summary>
    public abstract partial class TopologyHMIPresenter : HMIPresenter
    {
        protected TopologyHMIPresenter(string panelId, PanelContainer topologyPanel)
            : base(panelId, topologyPanel)
        {
        }
    }
}
