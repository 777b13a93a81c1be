/*
 * Shows the drive's current fault, or a grey "no faults" label, in a notification panel. On
 * initialization the panel asks its presenter, a CurrentStatusFaultPresenter created once by
 * CreateHMIPresenter, whether an event is available and then for the current fault. Faults pushed
 * later from the presenter arrive through AddFaultControl, which may run off the UI thread. Each
 * update clears the notification area first, so only one fault or one "no faults" label is shown
 * at a time.
 */
using DiagnosticPanel.Panels;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.Panel;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using OpalDrivePanels.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OpalDrivePanels.Diagnostic
{
    /// <summary>
    /// Notification panel showing the current fault of the drive.
    /// </summary>
    public class CurrentStatusFaultPanel : BaseNotificationPanel
    {
        #region Constants
        private const string NO_FAULT_ID = "NoFault";
        #endregion

        #region Delegates
        /// <summary>
        /// Signature used to re-enter AddFaultControl on the UI thread through BeginInvoke.
        /// </summary>
        private delegate void AddNewFaultDelegate(DiagnosticCommon.FaultInfo faultInfo);

        /// <summary>
        /// Built once in the constructor and reused for every cross-thread call.
        /// </summary>
        private AddNewFaultDelegate addNewFaultDelegate;
        #endregion

        private IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public CurrentStatusFaultPanel()
        {
            InitializeComponent();
            addNewFaultDelegate = new AddNewFaultDelegate(AddFaultControl);
        }

        protected override void InitializePanel()
        {
            base.InitializePanel();
            Header = Resources.CURRENT_FAULT;
            Header2 = Resources.PARAMETER_DETAILS;
            NotificationAreaPadding = new Padding(20, 0, 0, 0);
            // Runs after the base initialization and the header setup, so the fault entry is added
            // to a panel that already has its headers.
            ConstructPanelData();
        }

        public void ConstructPanelData()
        {
            // The cast assumes SketchViewPresenter is the CurrentStatusFaultPresenter made by
            // CreateHMIPresenter. A result that is not a bool skips the whole method and leaves
            // the current controls untouched.
            if (((CurrentStatusFaultPresenter)SketchViewPresenter).SendGetInfoRequest("Initialize") is bool isEventAvailable)
            {
                if (!isEventAvailable)
                {
                    return;
                }

                DiagnosticCommon.FaultInfo faultInfo = null;
                // Any exception from the "Notification" request leaves faultInfo null, which falls
                // through to the "no faults" label.
                try
                {
                    faultInfo = ((CurrentStatusFaultPresenter)SketchViewPresenter).SendGetInfoRequest("Notification") as DiagnosticCommon.FaultInfo;                    
                }
                catch (Exception)
                {

                }

                ClearControls();
                if (faultInfo != null)
                {
                    // Equals is called on the resource string, so a null Code counts as a real
                    // fault and gets a fault control.
                    if (!Resources.NO_FAULT_VALUE.Equals(faultInfo.Code))
                    {
                        CurrentFaultControl faultControl = new CurrentFaultControl();
                        faultControl.UpdateControl(faultInfo.Code, faultInfo.LongLabel, faultInfo.TimeStamp);
                        AddControl(faultControl);
                        //Expand the panel
                        Minimize = false;
                    }
                    else
                    {
                        AddNoFaultNotification();
                    }
                }
                else
                {
                    AddNoFaultNotification();
                }
            }
        }

        /// <summary>
        /// Creates the presenter only on the first call and returns the same instance afterwards,
        /// whatever id is passed.
        /// </summary>
        public override HMIPresenter CreateHMIPresenter(string id)
        {
            if (SketchViewPresenter == null)
            {
                SketchViewPresenter = new CurrentStatusFaultPresenter(id, this);
            }

            return SketchViewPresenter;
        }

        public override HMIPresenter GetHMIPresenter(string id)
        {
            return SketchViewPresenter;
        }

        /// <summary>
        /// Adds the fault control.
        /// </summary>
        /// <param name="faultInfo">The fault information.</param>
        public void AddFaultControl(DiagnosticCommon.FaultInfo faultInfo)
        {
            // From a non-UI thread the call is queued with BeginInvoke and returns at once. The
            // queued call re-enters here on the UI thread, where InvokeRequired is false.
            if (InvokeRequired)
            {
                BeginInvoke(addNewFaultDelegate, faultInfo);
            }
            else
            {
                ClearControls();
                // A null faultInfo only clears the area and adds nothing. Unlike
                // ConstructPanelData, this path leaves Minimize as it is.
                if (faultInfo != null)
                {
                    if (!Resources.NO_FAULT_VALUE.Equals(faultInfo.Code))
                    {
                        {
                            CurrentFaultControl faultControl = new CurrentFaultControl();
                            faultControl.UpdateControl(faultInfo.Code, faultInfo.LongLabel, faultInfo.TimeStamp);
                            AddControl(faultControl);
                        }
                    }
                    else
                    {
                        AddNoFaultNotification();
                    }
                }
            }
        }

        /// <summary>
        /// Adds the "No Fault" notification.
        /// </summary>
        private void AddNoFaultNotification()
        {
            {
                LabelUserControl noFaultControl = new LabelUserControl();
                noFaultControl.Id = NO_FAULT_ID;
                noFaultControl.LabelText = Resources.NO_FAULTS_DISPLAY_VALUE;
                noFaultControl.LabelFont = new Font("Arial", 14F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
                noFaultControl.LabelForeColor = Color.FromArgb(159, 160, 164);
                AddControl(noFaultControl);
                // Showing "no faults" also hides the parameter list and collapses the panel.
                // ConstructPanelData expands the panel again when it adds a real fault.
                this.ParameterListVisible = false;
                this.Minimize = true;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CurrentStatusFaultPanel
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.HeaderForeColor = Color.FromArgb(177, 0, 67);
            this.Margin = new Padding(9);
            this.Name = "CurrentStatusFaultPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
