/*
 * Fills a designer-built summary of twelve label/value rows, including last fault, last warning,
 * five warning groups, drive state, run times, motor starts and output power, from ID/Value pairs
 * sent by DiagnosticSummaryPresenter. BuildLayout registers each row under a string ID in
 * _controls, loads the initial values with a "GetDiagnosticsSummary" request, and then sets the
 * row captions. Later updates go through UpdateUiControls. DestroyLayout empties the map and
 * resets the guard so the next BuildLayout can register the rows again. CreateHMIPresenter must
 * run before BuildLayout, because the initial load uses the presenter field it sets.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.UIPresenter;
using GUILibraryInterfaces.Panel;
using HMIDeviceLibrary.SketchView;
using Microsoft.VisualBasic.PowerPacks;
using cv = OpalDriveCommon.DiagnosticsSummaryCommon;

namespace OpalDrivePanels.Diagnostic
{
    /// <summary>
    /// View class for Fault and Alarm summary
    /// </summary>
    public class DiagnosticsSummary : SketchViewBase
    {
        /// <summary>
        /// Set only in CreateHMIPresenter; InitializePanel uses it without a null check.
        /// </summary>
        private DiagnosticSummaryPresenter _hmiPresenter;
        /// <summary>
        /// Maps the IDs carried in DiagonsticInfo.ID to their rows. An ID must match a key exactly
        /// for its value to be shown.
        /// </summary>
        private readonly Dictionary<string, object> _controls;
        /// <summary>
        /// Stops a second BuildLayout from re-adding keys, since Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        private bool layoutBuilt = false;

        private IContainer components = null;
        private FlowLayoutPanel flowLayoutPanel1;
        private SummaryLabelValueControl ucLastAlarm;
        private SummaryLabelValueControl ucAlarmGroup1;
        private SummaryLabelValueControl ucAlarmGroup2;
        private SummaryLabelValueControl ucAlarmGroup3;
        private SummaryLabelValueControl ucAlarmGroup4;
        private SummaryLabelValueControl ucAlarmGroup5;
        private SummaryLabelValueControl ucLastFault;
        private ShapeContainer shapeContainer1;
        private RectangleShape rectangleShape1;
        private SummaryLabelValueControl ucDriveState;
        private SummaryLabelValueControl ucDriveRunTime;
        private SummaryLabelValueControl ucMotorRunTime;
        private SummaryLabelValueControl ucNumberOfMotorStarts;
        private SummaryLabelValueControl ucActiveEleOpPowerEstimation;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Constructor
        /// </summary>
        public DiagnosticsSummary()
        {
            InitializeComponent();
            _controls = new Dictionary<string, object>();
        }

        public override void BuildLayout(string context)
        {
            // The flag is set before any work is done, so an exception thrown later still leaves
            // the layout marked as built.
            if (layoutBuilt) return;
            layoutBuilt = true;
            // Values are loaded before the captions are assigned. Both write to separate
            // properties, so the order does not change what is finally shown.
            InitializePanel();
            
            ucLastFault.LabelText = Properties.Resources.LAST_ERROR;
            ucLastAlarm.LabelText = Properties.Resources.LAST_WARNING;
            ucAlarmGroup1.LabelText = Properties.Resources.WARNING_GROUP1;
            ucAlarmGroup2.LabelText = Properties.Resources.WARNING_GROUP2;
            ucAlarmGroup3.LabelText = Properties.Resources.WARNING_GROUP3;
            ucAlarmGroup4.LabelText = Properties.Resources.WARNING_GROUP4;
            ucAlarmGroup5.LabelText = Properties.Resources.WARNING_GROUP5;
            ucDriveState.LabelText = Properties.Resources.DRIVE_STATE;
            ucDriveRunTime.LabelText = Properties.Resources.DRIVE_RUNNING_TIME;
            ucMotorRunTime.LabelText = Properties.Resources.MOTOR_RUNNING_TIME;
            ucNumberOfMotorStarts.LabelText = Properties.Resources.NO_OF_MOTOR_STARTS;
            ucActiveEleOpPowerEstimation.LabelText = Properties.Resources.ACITVE_ELECTRIC_OUTPUT_POWER;

            base.BuildLayout(context);
        }

        public override void DestroyLayout()
        {
            // Clearing the map here lets the next BuildLayout call Add for the same twelve keys
            // without a duplicate-key exception.
            _controls.Clear();
            layoutBuilt = false;
            base.DestroyLayout();
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            if (SketchViewPresenter == null)
            {
                SketchViewPresenter = new DiagnosticSummaryPresenter(id, this);
                _hmiPresenter = SketchViewPresenter as DiagnosticSummaryPresenter;
            }

            return SketchViewPresenter;
        }

        public override HMIPresenter GetHMIPresenter(string id)
        {
            return SketchViewPresenter;
        }

        /// <summary>
        /// Initializes the panel.
        /// </summary>
        private void InitializePanel()
        {
            _controls.Add("LastFault", ucLastFault);
            _controls.Add("LastAlarm", ucLastAlarm);
            _controls.Add("AlarmGroup1", ucAlarmGroup1);
            _controls.Add("AlarmGroup2", ucAlarmGroup2);
            _controls.Add("AlarmGroup3", ucAlarmGroup3);
            _controls.Add("AlarmGroup4", ucAlarmGroup4);
            _controls.Add("AlarmGroup5", ucAlarmGroup5);
            _controls.Add("DriveState", ucDriveState);
            _controls.Add("DriveRunningTime", ucDriveRunTime);
            _controls.Add("NumberOfMotorStarts", ucNumberOfMotorStarts);
            _controls.Add("MotorRunTime", ucMotorRunTime);
            _controls.Add("ActiveElectricalOpPowerEstmation",ucActiveEleOpPowerEstimation);
            // A result that is null or not a List of DiagonsticInfo is treated as no data, and the
            // rows keep their empty designer values.
            var info = _hmiPresenter.SendGetInfoRequest("GetDiagnosticsSummary") as List<cv.DiagonsticInfo>;
            
            if (info != null)
            {
                foreach (var control in info)
                {
                    SetControlValue(control.ID, control.Value);
                }
            }
        }

        /// <summary>
        /// Sets the control value.
        /// </summary>
        /// <param name="uiControlId">The control identifier.</param>
        /// <param name="uiControlValue">The control value.</param>
        private void SetControlValue(string uiControlId, string uiControlValue)
        {
            // From a worker thread the call is queued to the UI thread, and the method returns
            // without touching any control.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => SetControlValue(uiControlId, uiControlValue)));
                return;
            }

            // Null, empty and unknown IDs are ignored. For example, an ID of "AlarmGroup6" is not
            // a key and changes nothing.
            if (!string.IsNullOrEmpty(uiControlId) && _controls.ContainsKey(uiControlId))
            {
                var control = _controls[uiControlId] as SummaryLabelValueControl;
                if (control != null)
                {
                    control.LabelValue = uiControlValue;
                }
            }
        }

        /// <summary>
        /// Updates the UI controls.
        /// </summary>
        /// <param name="diagnosticSummary">The diagnostic summary.</param>
        public void UpdateUiControls(List<cv.DiagonsticInfo> diagnosticSummary)
        {
            // A null or empty list is a no-op, so existing row values stay as they are.
            if (diagnosticSummary != null && diagnosticSummary.Count > 0)
            { 
                for (var i = 0; i < diagnosticSummary.Count; i++)
                {
                    var control = diagnosticSummary[i];
                    SetControlValue(control.ID, control.Value);
                }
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

        /// <summary>
        /// Designer layout. Each row is 826x36, and the row Location values step by 42 from y=3 to
        /// y=465 (3 + 11*42), inside an 840x502 flow panel framed by a 2-pixel rounded rectangle.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.ucLastFault = new SummaryLabelValueControl();
            this.ucLastAlarm = new SummaryLabelValueControl();
            this.ucAlarmGroup1 = new SummaryLabelValueControl();
            this.ucAlarmGroup2 = new SummaryLabelValueControl();
            this.ucAlarmGroup3 = new SummaryLabelValueControl();
            this.ucAlarmGroup4 = new SummaryLabelValueControl();
            this.ucAlarmGroup5 = new SummaryLabelValueControl();
            this.ucDriveState = new SummaryLabelValueControl();
            this.ucDriveRunTime = new SummaryLabelValueControl();
            this.ucMotorRunTime = new SummaryLabelValueControl();
            this.ucNumberOfMotorStarts = new SummaryLabelValueControl();
            this.ucActiveEleOpPowerEstimation = new SummaryLabelValueControl();
            this.shapeContainer1 = new ShapeContainer();
            this.rectangleShape1 = new RectangleShape();
            this.panel9 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.ucLastFault);
            this.flowLayoutPanel1.Controls.Add(this.ucLastAlarm);
            this.flowLayoutPanel1.Controls.Add(this.ucAlarmGroup1);
            this.flowLayoutPanel1.Controls.Add(this.ucAlarmGroup2);
            this.flowLayoutPanel1.Controls.Add(this.ucAlarmGroup3);
            this.flowLayoutPanel1.Controls.Add(this.ucAlarmGroup4);
            this.flowLayoutPanel1.Controls.Add(this.ucAlarmGroup5);
            this.flowLayoutPanel1.Controls.Add(this.ucDriveState);
            this.flowLayoutPanel1.Controls.Add(this.ucDriveRunTime);
            this.flowLayoutPanel1.Controls.Add(this.ucMotorRunTime);
            this.flowLayoutPanel1.Controls.Add(this.ucNumberOfMotorStarts);
            this.flowLayoutPanel1.Controls.Add(this.ucActiveEleOpPowerEstimation);
            this.flowLayoutPanel1.Location = new Point(17, 41);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(840, 502);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // ucLastFault
            // 
            this.ucLastFault.BackColor = Color.WhiteSmoke;
            this.ucLastFault.Font = new Font("Arial", 9F);
            this.ucLastFault.ForeColor = SystemColors.ControlText;
            this.ucLastFault.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucLastFault.LabelText = "";
            this.ucLastFault.LabelValue = "";
            this.ucLastFault.Location = new Point(3, 3);
            this.ucLastFault.Name = "ucLastFault";
            this.ucLastFault.Size = new Size(826, 36);
            this.ucLastFault.TabIndex = 6;
            // 
            // ucLastAlarm
            // 
            this.ucLastAlarm.BackColor = Color.WhiteSmoke;
            this.ucLastAlarm.Font = new Font("Arial", 9F);
            this.ucLastAlarm.ForeColor = SystemColors.ControlText;
            this.ucLastAlarm.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucLastAlarm.LabelText = "";
            this.ucLastAlarm.LabelValue = "";
            this.ucLastAlarm.Location = new Point(3, 45);
            this.ucLastAlarm.Name = "ucLastAlarm";
            this.ucLastAlarm.Size = new Size(826, 36);
            this.ucLastAlarm.TabIndex = 0;
            // 
            // ucAlarmGroup1
            // 
            this.ucAlarmGroup1.BackColor = Color.WhiteSmoke;
            this.ucAlarmGroup1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucAlarmGroup1.ForeColor = SystemColors.ControlText;
            this.ucAlarmGroup1.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucAlarmGroup1.LabelText = "";
            this.ucAlarmGroup1.LabelValue = "";
            this.ucAlarmGroup1.Location = new Point(3, 87);
            this.ucAlarmGroup1.Name = "ucAlarmGroup1";
            this.ucAlarmGroup1.Size = new Size(826, 36);
            this.ucAlarmGroup1.TabIndex = 1;
            // 
            // ucAlarmGroup2
            // 
            this.ucAlarmGroup2.BackColor = Color.WhiteSmoke;
            this.ucAlarmGroup2.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucAlarmGroup2.ForeColor = SystemColors.ControlText;
            this.ucAlarmGroup2.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucAlarmGroup2.LabelText = "";
            this.ucAlarmGroup2.LabelValue = "";
            this.ucAlarmGroup2.Location = new Point(3, 129);
            this.ucAlarmGroup2.Name = "ucAlarmGroup2";
            this.ucAlarmGroup2.Size = new Size(826, 36);
            this.ucAlarmGroup2.TabIndex = 2;
            // 
            // ucAlarmGroup3
            // 
            this.ucAlarmGroup3.BackColor = Color.WhiteSmoke;
            this.ucAlarmGroup3.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucAlarmGroup3.ForeColor = SystemColors.ControlText;
            this.ucAlarmGroup3.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucAlarmGroup3.LabelText = "";
            this.ucAlarmGroup3.LabelValue = "";
            this.ucAlarmGroup3.Location = new Point(3, 171);
            this.ucAlarmGroup3.Name = "ucAlarmGroup3";
            this.ucAlarmGroup3.Size = new Size(826, 36);
            this.ucAlarmGroup3.TabIndex = 3;
            // 
            // ucAlarmGroup4
            // 
            this.ucAlarmGroup4.BackColor = Color.WhiteSmoke;
            this.ucAlarmGroup4.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucAlarmGroup4.ForeColor = SystemColors.ControlText;
            this.ucAlarmGroup4.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucAlarmGroup4.LabelText = "";
            this.ucAlarmGroup4.LabelValue = "";
            this.ucAlarmGroup4.Location = new Point(3, 213);
            this.ucAlarmGroup4.Name = "ucAlarmGroup4";
            this.ucAlarmGroup4.Size = new Size(826, 36);
            this.ucAlarmGroup4.TabIndex = 4;
            // 
            // ucAlarmGroup5
            // 
            this.ucAlarmGroup5.BackColor = Color.WhiteSmoke;
            this.ucAlarmGroup5.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucAlarmGroup5.ForeColor = SystemColors.ControlText;
            this.ucAlarmGroup5.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucAlarmGroup5.LabelText = "";
            this.ucAlarmGroup5.LabelValue = "";
            this.ucAlarmGroup5.Location = new Point(3, 255);
            this.ucAlarmGroup5.Name = "ucAlarmGroup5";
            this.ucAlarmGroup5.Size = new Size(826, 36);
            this.ucAlarmGroup5.TabIndex = 5;
            // 
            // ucDriveState
            // 
            this.ucDriveState.BackColor = Color.WhiteSmoke;
            this.ucDriveState.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucDriveState.ForeColor = SystemColors.ControlText;
            this.ucDriveState.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucDriveState.LabelText = "";
            this.ucDriveState.LabelValue = "";
            this.ucDriveState.Location = new Point(3, 297);
            this.ucDriveState.Name = "ucDriveState";
            this.ucDriveState.Size = new Size(826, 36);
            this.ucDriveState.TabIndex = 7;
            // 
            // ucDriveRunTime
            // 
            this.ucDriveRunTime.BackColor = Color.WhiteSmoke;
            this.ucDriveRunTime.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucDriveRunTime.ForeColor = SystemColors.ControlText;
            this.ucDriveRunTime.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucDriveRunTime.LabelText = "";
            this.ucDriveRunTime.LabelValue = "";
            this.ucDriveRunTime.Location = new Point(3, 339);
            this.ucDriveRunTime.Name = "ucDriveRunTime";
            this.ucDriveRunTime.Size = new Size(826, 36);
            this.ucDriveRunTime.TabIndex = 8;
            // 
            // ucMotorRunTime
            // 
            this.ucMotorRunTime.BackColor = Color.WhiteSmoke;
            this.ucMotorRunTime.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucMotorRunTime.ForeColor = SystemColors.ControlText;
            this.ucMotorRunTime.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucMotorRunTime.LabelText = "";
            this.ucMotorRunTime.LabelValue = "";
            this.ucMotorRunTime.Location = new Point(3, 381);
            this.ucMotorRunTime.Name = "ucMotorRunTime";
            this.ucMotorRunTime.Size = new Size(826, 36);
            this.ucMotorRunTime.TabIndex = 10;
            // 
            // ucNumberOfMotorStarts
            // 
            this.ucNumberOfMotorStarts.BackColor = Color.WhiteSmoke;
            this.ucNumberOfMotorStarts.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucNumberOfMotorStarts.ForeColor = SystemColors.ControlText;
            this.ucNumberOfMotorStarts.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucNumberOfMotorStarts.LabelText = "";
            this.ucNumberOfMotorStarts.LabelValue = "";
            this.ucNumberOfMotorStarts.Location = new Point(3, 423);
            this.ucNumberOfMotorStarts.Name = "ucNumberOfMotorStarts";
            this.ucNumberOfMotorStarts.Size = new Size(826, 36);
            this.ucNumberOfMotorStarts.TabIndex = 9;
            // 
            // ucActiveEleOpPowerEstimation
            // 
            this.ucActiveEleOpPowerEstimation.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ucActiveEleOpPowerEstimation.BackColor = Color.WhiteSmoke;
            this.ucActiveEleOpPowerEstimation.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ucActiveEleOpPowerEstimation.ForeColor = SystemColors.ControlText;
            this.ucActiveEleOpPowerEstimation.LabelNameColor = Color.FromArgb(79, 166, 0);
            this.ucActiveEleOpPowerEstimation.LabelText = "";
            this.ucActiveEleOpPowerEstimation.LabelValue = "";
            this.ucActiveEleOpPowerEstimation.Location = new Point(3, 465);
            this.ucActiveEleOpPowerEstimation.Name = "ucActiveEleOpPowerEstimation";
            this.ucActiveEleOpPowerEstimation.Size = new Size(826, 36);
            this.ucActiveEleOpPowerEstimation.TabIndex = 11;
            // 
            // shapeContainer1
            // 
            this.shapeContainer1.Location = new Point(0, 0);
            this.shapeContainer1.Margin = new Padding(0);
            this.shapeContainer1.Name = "shapeContainer1";
            this.shapeContainer1.Shapes.AddRange(new Shape[] { this.rectangleShape1 });
            this.shapeContainer1.Size = new Size(896, 641);
            this.shapeContainer1.TabIndex = 0;
            this.shapeContainer1.TabStop = false;
            // 
            // rectangleShape1
            // 
            this.rectangleShape1.BorderColor = Color.FromArgb(79, 166, 0);
            this.rectangleShape1.BorderWidth = 2;
            this.rectangleShape1.CornerRadius = 3;
            this.rectangleShape1.Enabled = false;
            this.rectangleShape1.Location = new Point(8, 36);
            this.rectangleShape1.Name = "rectangleShape1";
            this.rectangleShape1.Size = new Size(852, 519);
            // 
            // panel9
            // 
            this.panel9.BackColor = Color.FromArgb(0, 149, 48);
            this.panel9.Location = new Point(6, 22);
            this.panel9.Margin = new Padding(5);
            this.panel9.Name = "panel9";
            this.panel9.Size = new Size(869, 3);
            this.panel9.TabIndex = 12;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Arial", 10.8F, FontStyle.Bold);
            this.label1.ForeColor = Color.FromArgb(0, 149, 48);
            this.label1.ImeMode = ImeMode.NoControl;
            this.label1.Location = new Point(27, 11);
            this.label1.Margin = new Padding(5, 0, 5, 5);
            this.label1.Name = "label1";
            this.label1.Size = new Size(99, 22);
            this.label1.TabIndex = 13;
            this.label1.Text = "Summary";
            // 
            // DiagnosticsSummary
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel9);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.shapeContainer1);
            this.Margin = new Padding(6);
            this.Name = "DiagnosticsSummary";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.Size = new Size(896, 641);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
