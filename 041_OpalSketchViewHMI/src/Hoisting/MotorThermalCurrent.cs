/*
 * Shows the single ITH parameter in one group box under a hoisting header. BuildLayout binds the
 * control once per built state, and SetControlValue moves incoming values to the UI thread.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CommonDtmPanels.Common;
using CommonDtmShared.Common;
namespace OpalSketchViewHMI.Hoisting
{
    public partial class MotorThermalCurrent : SketchViewCommonPanel
    {
        #region Member Variables
        /// <summary>
        /// Cleared by DestroyLayout and Unload, so the next BuildLayout binds the controls again.
        /// </summary>
        private bool _layoutBuilt;
        #endregion

        #region Constructor
        public MotorThermalCurrent()
        {
            InitializeComponent();
        }
        #endregion

        #region Member Methods

        /// <summary>
        /// Parameter names and event handlers are bound before the controls list is filled. The
        /// base build runs only once until the flag is cleared.
        /// </summary>
        public override void BuildLayout(string context)
        {
            if (!_layoutBuilt)
            {
                BindLinkedParameterNames(Controls);
                BindEventHanders(Controls);
            }
            PopulateSketchViewControlsList(Controls);
            if (!_layoutBuilt)
            {
                base.BuildLayout(context);
                isTooltipNeeded = true;
                _layoutBuilt = true;
            }
        }

        public override void DestroyLayout()
        {
            _layoutBuilt = false;
            base.DestroyLayout();
        }

        /// <summary>
        /// Called when the panel is removed
        /// </summary>
        public override void Unload()
        {
            _layoutBuilt = false;
            base.Unload();
        }

        /// <summary>
        /// Base SetControlValue runs once, on the UI thread, for a value that is given.
        /// </summary>
        public override void SetControlValue(SketchviewControlInfo controlInfo)
        {
            // BeginInvoke re-enters on the UI thread and returns without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { SetControlValue(controlInfo); }));
                return;
            }
            if (controlInfo != null && controlInfo.Value != null)
            {
                base.SetControlValue(controlInfo);
            }
        }

        /// <summary>
        /// The base context is applied first, then this panel's header, description and image.
        /// </summary>
        public override void OnSetContext(string context)
        {
            base.OnSetContext(context);
            Title = Properties.Resources.HoistingSettings_Header;
            Description = Properties.Resources.Hoisting_MotorThermalDesc;
            Image = Properties.Resources.Hoisting_Enabled;
        }
        #endregion
    }
}
