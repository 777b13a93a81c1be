// Stand-in for the HMI device library's sketch views: a panel built in layout and its HMI presenter.
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.UIPresenter;

namespace HMIDeviceLibrary.SketchView
{
    /// <summary>A sketch view: a panel whose content the GUI manager builds (BuildLayout) and destroys.</summary>
    public partial class SketchViewBase : PanelContainer
    {
    }

    /// <summary>The HMI presenter of a sketch view.</summary>
    public abstract partial class SketchViewBasePresenter : HMIPresenter
    {
        protected SketchViewBasePresenter(string panelId, PanelContainer panelContainer)
            : base(panelId, panelContainer)
        {
        }
    }
}
