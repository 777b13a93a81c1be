namespace OpalSketchViewHMI.Hoisting
{
    partial class MotorThermalCurrent
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox grpMotorThermalCurrent;
        private System.Windows.Forms.Label lblMotorThermalCurrentInfo;
        private CommonDtmPanels.Common.SketchviewUserControl ithSketchViewUserControl;
        private System.Windows.Forms.PictureBox picMotorThermalCurrent;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotorThermalCurrent));
            this.grpMotorThermalCurrent = new System.Windows.Forms.GroupBox();
            this.ithSketchViewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
            this.lblMotorThermalCurrentInfo = new System.Windows.Forms.Label();
            this.picMotorThermalCurrent = new System.Windows.Forms.PictureBox();
            this.grpMotorThermalCurrent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMotorThermalCurrent)).BeginInit();
            this.SuspendLayout();
            // 
            // grpMotorThermalCurrent
            // 
            this.grpMotorThermalCurrent.Controls.Add(this.ithSketchViewUserControl);
            this.grpMotorThermalCurrent.Controls.Add(this.lblMotorThermalCurrentInfo);
            resources.ApplyResources(this.grpMotorThermalCurrent, "grpMotorThermalCurrent");
            this.grpMotorThermalCurrent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(149)))), ((int)(((byte)(48)))));
            this.grpMotorThermalCurrent.Name = "grpMotorThermalCurrent";
            this.grpMotorThermalCurrent.TabStop = false;
            // 
            // ithSketchViewUserControl
            // 
            this.ithSketchViewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("ithSketchViewUserControl.EnumItems")));
            resources.ApplyResources(this.ithSketchViewUserControl, "ithSketchViewUserControl");
            this.ithSketchViewUserControl.GroupName = null;
            this.ithSketchViewUserControl.HideLongLabel = true;
            this.ithSketchViewUserControl.HideModifySymbol = false;
            this.ithSketchViewUserControl.IsAcceptDiscard = false;
            this.ithSketchViewUserControl.LabelText = "ITH";
            this.ithSketchViewUserControl.LabelWidth = 229F;
            this.ithSketchViewUserControl.LinkedParameterName = "ITH";
            this.ithSketchViewUserControl.MaxValue = null;
            this.ithSketchViewUserControl.MinValue = null;
            this.ithSketchViewUserControl.Name = "ithSketchViewUserControl";
            this.ithSketchViewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Numeric;
            this.ithSketchViewUserControl.Value = "";
            this.ithSketchViewUserControl.ValueControlEnabled = true;
            this.ithSketchViewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.WatermarkedTextBox;
            this.ithSketchViewUserControl.ValueControlWidth = 70F;
            this.ithSketchViewUserControl.WTooltipText = "";
            // 
            // lblMotorThermalCurrentInfo
            // 
            resources.ApplyResources(this.lblMotorThermalCurrentInfo, "lblMotorThermalCurrentInfo");
            this.lblMotorThermalCurrentInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMotorThermalCurrentInfo.Name = "lblMotorThermalCurrentInfo";
            // 
            // picMotorThermalCurrent
            // 
            resources.ApplyResources(this.picMotorThermalCurrent, "picMotorThermalCurrent");
            this.picMotorThermalCurrent.Name = "picMotorThermalCurrent";
            this.picMotorThermalCurrent.TabStop = false;
            // 
            // MotorThermalCurrent
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picMotorThermalCurrent);
            this.Controls.Add(this.grpMotorThermalCurrent);
            this.Name = "MotorThermalCurrent";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.grpMotorThermalCurrent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picMotorThermalCurrent)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
