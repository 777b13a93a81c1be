/*
 * Shows the motor power and fluxing parameters and keeps the rated motor power field (NPR) in step
 * with current, voltage and cosine phi. Incoming values reach SetControlValue, which moves them to
 * the UI thread, caches the NCR, UNS, NPR and COS values as strings and sets a flag for each. Once
 * NCR, UNS and COS have all arrived, Calculate sends them to the presenter's "CalculateMotorPower"
 * action and writes the result into NPR. The same calculation runs when any of the three source
 * controls raises Validated. DestroyLayout clears the flags, so the next calculation waits until
 * all three values arrive again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OpalSketchViewCommon;
using CommonDtmShared.Common;
using CommonDtmPanels.Common;

namespace OpalSketchViewHMI.Hoisting
{
    public partial class MotorCharacteristicsAdvanced : SketchViewCommonPanel
    {
        #region Member Variables
        /// <summary>
        /// Set after the first full build and cleared by DestroyLayout and Unload, so the next
        /// BuildLayout binds names and handlers again.
        /// </summary>
        private bool _layoutBuilt;
        /// <summary>
        /// Each flag is set when its parameter arrives with a non-null value. DestroyLayout resets
        /// them, but Unload does not.
        /// </summary>
        bool unsInitialized;
        bool ncrInitialized;
        bool nprInitialized;
        bool cosPhiInitialized;
        /// <summary>
        /// Last received values, kept as strings and passed to Calculate unchanged.
        /// </summary>
        string ncr;
        string npr;
        string uns;
        string cos;
        #endregion

        #region Constructor
        public MotorCharacteristicsAdvanced()
        {
            InitializeComponent();
        }
        #endregion
        #region Member Methods
        
        /// <summary>
        /// Binding and the base build run only while _layoutBuilt is false. The controls list is
        /// repopulated on every call.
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
            ncrInitialized = false;
            unsInitialized = false;
            nprInitialized = false;
            cosPhiInitialized = false;
            base.DestroyLayout();
        }

        /// <summary>
        /// Called when the panel is removed
        /// </summary>
        public override void Unload()
        {
            _layoutBuilt = false;
            // Detaches the handlers that OnSetActive attaches.
            unsSketchviewUserControl.Validated -= OnDependentControlValidated;
            ncrSketchviewUserControl.Validated -= OnDependentControlValidated;
            cosSketchviewUserControl.Validated -= OnDependentControlValidated;
            base.Unload();
        }

        public override void OnSetContext(string context)
        {
            base.OnSetContext(context);
            Title = Properties.Resources.AdvanceSettingsHeader;
            Description = Properties.Resources.MotorCharacteristicsAdvDesc;
            Image = Properties.Resources.PID_Enabled;
        }

        public override void OnSetActive(CancelEventArgs e)
        {
            base.OnSetActive(e);
            // NPR is made read-only here and again whenever an NPR value arrives, so it changes
            // only through the calculation.
            CancelButtonEnable = false;
            nprSketchviewUserControl.ValueControlEnabled = false;
            // Removed first, so each activation leaves one handler per control; Unload removes them.
            unsSketchviewUserControl.Validated -= OnDependentControlValidated;
            ncrSketchviewUserControl.Validated -= OnDependentControlValidated;
            cosSketchviewUserControl.Validated -= OnDependentControlValidated;
            unsSketchviewUserControl.Validated += OnDependentControlValidated;
            ncrSketchviewUserControl.Validated += OnDependentControlValidated;
            cosSketchviewUserControl.Validated += OnDependentControlValidated;
        }
        
        public override void SetControlValue(SketchviewControlInfo controlInfo)
        {
            // BeginInvoke queues the same call on the UI thread and returns at once, so callers on
            // other threads do not wait for the update.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { SetControlValue(controlInfo); }));
                return;
            }
            base.SetControlValue(controlInfo);
            if (controlInfo != null && controlInfo.Value != null)
            {
                if (controlInfo.ParameterCode == "NCR")
                {
                    ncr = controlInfo.Value.ToString();
                    ncrInitialized = true;
                }
                if (controlInfo.ParameterCode == "UNS")
                {
                    uns = controlInfo.Value.ToString();
                    unsInitialized = true;
                }
                if(controlInfo.ParameterCode == "NPR")
                {
                    npr = controlInfo.Value.ToString();
                    nprSketchviewUserControl.ValueControlEnabled = false;
                    nprInitialized = true;
                }
                if (controlInfo.ParameterCode == "COS")
                {
                    cos = controlInfo.Value.ToString();
                    cosPhiInitialized = true;
                }

                // Only a source parameter triggers the calculation. For example, if NCR and UNS
                // arrive first, nothing is calculated; when COS arrives, all three flags are set
                // and NPR is calculated. Each later NCR, UNS or COS value recalculates it with the
                // cached values of the other two.
                if (controlInfo.ParameterCode == "NCR" || controlInfo.ParameterCode == "UNS" || controlInfo.ParameterCode == "COS")
                {
                    if (ncrInitialized && unsInitialized && cosPhiInitialized)
                    {
                        // Passes the cached NPR as the last argument. The user-edit path passes an
                        // empty string there instead.
                        nprSketchviewUserControl.Value = Calculate("CalculateMotorPower", ncr, uns, cos, npr);
                        // Hands the calculated NPR to OnSketchviewControl_Validated, here with
                        // null event args.
                        OnSketchviewControl_Validated(nprSketchviewUserControl, null);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the live control values rather than the cached ones and ignores the initialized
        /// flags, so it calculates even before every value has arrived.
        /// </summary>
        private void OnDependentControlValidated(object sender, System.EventArgs e)
        {
            ncr = ncrSketchviewUserControl.Value.ToString();
            uns = unsSketchviewUserControl.Value.ToString();
            cos = cosSketchviewUserControl.Value.ToString();

            nprSketchviewUserControl.Value = Calculate("CalculateMotorPower", ncr, uns, cos, "");
            OnSketchviewControl_Validated(nprSketchviewUserControl, e);
        }

        private string Calculate(string operation, string localNcr, string localUns, string cosinePhi, string m_npr)
        {
            MotorPowerFormulaParameters objMotorParams = new MotorPowerFormulaParameters();
            objMotorParams.UNS = localUns;
            objMotorParams.NCR = localNcr;
            objMotorParams.NPR = m_npr;
            objMotorParams.CosinePhi = cosinePhi;
           // Because of the "as string" cast, a result that is not a string becomes null in NPR.
           return hmiPresenter.SendPerformActionRequest(operation, objMotorParams) as string;
        }
        #endregion
    }
}
