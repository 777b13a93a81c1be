// Stand-in for the GUI library's panel base: a WinForms control that the GUI manager opens with its HMI presenter.
using System.Windows.Forms;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.UIPresenter;

namespace GUILibraryInterfaces.BaseClassContainer
{
    /// <summary>
    /// A panel: the GUI manager creates it, asks it for its HMI presenter (CreateHMIPresenter with the panel id), joins
    /// that presenter to the business presenter, then builds the layout (BuildLayout) and destroys it on close.
    /// </summary>
    public partial class PanelContainer : UserControl
    {
        public PanelContainer()
        {
            PSBackColor = new PSProperty();
            PSVisible = new PSProperty();
            PSWidgetIdentifer = new PSProperty();
        }

        public PSProperty PSBackColor { get; private set; }

        public PSProperty PSVisible { get; private set; }

        public PSProperty PSWidgetIdentifer { get; private set; }

        /// <summary>The panel's HMI presenter, once created.</summary>
        public HMIPresenter SketchViewPresenter { get; set; }

        public virtual HMIPresenter CreateHMIPresenter(string id)
        {
            return SketchViewPresenter;
        }

        public virtual HMIPresenter GetHMIPresenter(string id)
        {
            return SketchViewPresenter;
        }

        /// <summary>Fills the panel; the context is the panel id it is opened for.</summary>
        public virtual void BuildLayout(string context)
        {
        }

        public virtual void DestroyLayout()
        {
        }
    }
}
