namespace OpalSketchViewHMI.Hoisting
{
    partial class MotorCharacteristicsAdvanced
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox grpMotorFluxing;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox grpMotorPower;
        private CommonDtmPanels.Common.SketchviewUserControl unsSketchviewUserControl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private CommonDtmPanels.Common.SketchviewUserControl fliSketchviewUserControl;
        private CommonDtmPanels.Common.SketchviewUserControl fluSketchviewUserControl;
        private CommonDtmPanels.Common.SketchviewUserControl cttSketchviewUserControl;
        private System.Windows.Forms.PictureBox pictureBox1;
        private CommonDtmPanels.Common.SketchviewUserControl nprSketchviewUserControl;
        private CommonDtmPanels.Common.SketchviewUserControl ncrSketchviewUserControl;
        private System.Windows.Forms.PictureBox pictureBox2;
        private CommonDtmPanels.Common.SketchviewUserControl cosSketchviewUserControl;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotorCharacteristicsAdvanced));
            this.grpMotorPower = new System.Windows.Forms.GroupBox();
            this.cosSketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.nprSketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
            this.ncrSketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
            this.unsSketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
            this.label1 = new System.Windows.Forms.Label();
            this.grpMotorFluxing = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.fliSketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
            this.fluSketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
            this.cttSketchviewUserControl = new CommonDtmPanels.Common.SketchviewUserControl();
            this.label2 = new System.Windows.Forms.Label();
            this.grpMotorPower.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.grpMotorFluxing.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpMotorPower
            // 
            this.grpMotorPower.Controls.Add(this.cosSketchviewUserControl);
            this.grpMotorPower.Controls.Add(this.pictureBox2);
            this.grpMotorPower.Controls.Add(this.pictureBox1);
            this.grpMotorPower.Controls.Add(this.nprSketchviewUserControl);
            this.grpMotorPower.Controls.Add(this.ncrSketchviewUserControl);
            this.grpMotorPower.Controls.Add(this.unsSketchviewUserControl);
            this.grpMotorPower.Controls.Add(this.label1);
            resources.ApplyResources(this.grpMotorPower, "grpMotorPower");
            this.grpMotorPower.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(149)))), ((int)(((byte)(48)))));
            this.grpMotorPower.Name = "grpMotorPower";
            this.grpMotorPower.TabStop = false;
            // 
            // cosSketchviewUserControl
            // 
            this.cosSketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("cosSketchviewUserControl.EnumItems")));
            resources.ApplyResources(this.cosSketchviewUserControl, "cosSketchviewUserControl");
            this.cosSketchviewUserControl.GroupName = null;
            this.cosSketchviewUserControl.HideLongLabel = true;
            this.cosSketchviewUserControl.HideModifySymbol = false;
            this.cosSketchviewUserControl.IsAcceptDiscard = false;
            this.cosSketchviewUserControl.LabelText = "Cosine Phi";
            this.cosSketchviewUserControl.LabelWidth = 180F;
            this.cosSketchviewUserControl.LinkedParameterName = "COS";
            this.cosSketchviewUserControl.MaxValue = null;
            this.cosSketchviewUserControl.MinValue = null;
            this.cosSketchviewUserControl.Name = "cosSketchviewUserControl";
            this.cosSketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Numeric;
            this.cosSketchviewUserControl.Value = "";
            this.cosSketchviewUserControl.ValueControlEnabled = true;
            this.cosSketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.WatermarkedTextBox;
            this.cosSketchviewUserControl.ValueControlWidth = 120F;
            this.cosSketchviewUserControl.WTooltipText = "";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::OpalSketchViewHMI.Properties.Resources.Bulb;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::OpalSketchViewHMI.Properties.Resources.Formula;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // nprSketchviewUserControl
            // 
            this.nprSketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("nprSketchviewUserControl.EnumItems")));
            resources.ApplyResources(this.nprSketchviewUserControl, "nprSketchviewUserControl");
            this.nprSketchviewUserControl.GroupName = null;
            this.nprSketchviewUserControl.HideLongLabel = true;
            this.nprSketchviewUserControl.HideModifySymbol = false;
            this.nprSketchviewUserControl.IsAcceptDiscard = false;
            this.nprSketchviewUserControl.LabelText = "Rated motor power [NPR]";
            this.nprSketchviewUserControl.LabelWidth = 180F;
            this.nprSketchviewUserControl.LinkedParameterName = "NPR";
            this.nprSketchviewUserControl.MaxValue = null;
            this.nprSketchviewUserControl.MinValue = null;
            this.nprSketchviewUserControl.Name = "nprSketchviewUserControl";
            this.nprSketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Numeric;
            this.nprSketchviewUserControl.Value = "";
            this.nprSketchviewUserControl.ValueControlEnabled = true;
            this.nprSketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.WatermarkedTextBox;
            this.nprSketchviewUserControl.ValueControlWidth = 120F;
            this.nprSketchviewUserControl.WTooltipText = "";
            // 
            // ncrSketchviewUserControl
            // 
            this.ncrSketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("ncrSketchviewUserControl.EnumItems")));
            resources.ApplyResources(this.ncrSketchviewUserControl, "ncrSketchviewUserControl");
            this.ncrSketchviewUserControl.GroupName = null;
            this.ncrSketchviewUserControl.HideLongLabel = true;
            this.ncrSketchviewUserControl.HideModifySymbol = false;
            this.ncrSketchviewUserControl.IsAcceptDiscard = false;
            this.ncrSketchviewUserControl.LabelText = "Rated motor current [NCR]";
            this.ncrSketchviewUserControl.LabelWidth = 180F;
            this.ncrSketchviewUserControl.LinkedParameterName = "NCR";
            this.ncrSketchviewUserControl.MaxValue = null;
            this.ncrSketchviewUserControl.MinValue = null;
            this.ncrSketchviewUserControl.Name = "ncrSketchviewUserControl";
            this.ncrSketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Numeric;
            this.ncrSketchviewUserControl.Value = "";
            this.ncrSketchviewUserControl.ValueControlEnabled = true;
            this.ncrSketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.WatermarkedTextBox;
            this.ncrSketchviewUserControl.ValueControlWidth = 120F;
            this.ncrSketchviewUserControl.WTooltipText = "";
            // 
            // unsSketchviewUserControl
            // 
            this.unsSketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("unsSketchviewUserControl.EnumItems")));
            resources.ApplyResources(this.unsSketchviewUserControl, "unsSketchviewUserControl");
            this.unsSketchviewUserControl.GroupName = null;
            this.unsSketchviewUserControl.HideLongLabel = true;
            this.unsSketchviewUserControl.HideModifySymbol = false;
            this.unsSketchviewUserControl.IsAcceptDiscard = false;
            this.unsSketchviewUserControl.LabelText = "Rated motor voltage [UNS]";
            this.unsSketchviewUserControl.LabelWidth = 180F;
            this.unsSketchviewUserControl.LinkedParameterName = "UNS";
            this.unsSketchviewUserControl.MaxValue = null;
            this.unsSketchviewUserControl.MinValue = null;
            this.unsSketchviewUserControl.Name = "unsSketchviewUserControl";
            this.unsSketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Numeric;
            this.unsSketchviewUserControl.Value = "";
            this.unsSketchviewUserControl.ValueControlEnabled = true;
            this.unsSketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.WatermarkedTextBox;
            this.unsSketchviewUserControl.ValueControlWidth = 120F;
            this.unsSketchviewUserControl.WTooltipText = "";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Name = "label1";
            // 
            // grpMotorFluxing
            // 
            this.grpMotorFluxing.Controls.Add(this.label3);
            this.grpMotorFluxing.Controls.Add(this.fliSketchviewUserControl);
            this.grpMotorFluxing.Controls.Add(this.fluSketchviewUserControl);
            this.grpMotorFluxing.Controls.Add(this.cttSketchviewUserControl);
            this.grpMotorFluxing.Controls.Add(this.label2);
            resources.ApplyResources(this.grpMotorFluxing, "grpMotorFluxing");
            this.grpMotorFluxing.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(149)))), ((int)(((byte)(48)))));
            this.grpMotorFluxing.Name = "grpMotorFluxing";
            this.grpMotorFluxing.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Name = "label3";
            // 
            // fliSketchviewUserControl
            // 
            this.fliSketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("fliSketchviewUserControl.EnumItems")));
            resources.ApplyResources(this.fliSketchviewUserControl, "fliSketchviewUserControl");
            this.fliSketchviewUserControl.GroupName = null;
            this.fliSketchviewUserControl.HideLongLabel = true;
            this.fliSketchviewUserControl.HideModifySymbol = false;
            this.fliSketchviewUserControl.IsAcceptDiscard = false;
            this.fliSketchviewUserControl.LabelText = "Fluxing assignment [FLI]";
            this.fliSketchviewUserControl.LabelWidth = 220F;
            this.fliSketchviewUserControl.LinkedParameterName = "FLI";
            this.fliSketchviewUserControl.MaxValue = "";
            this.fliSketchviewUserControl.MinValue = "";
            this.fliSketchviewUserControl.Name = "fliSketchviewUserControl";
            this.fliSketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Numeric;
            this.fliSketchviewUserControl.Value = "";
            this.fliSketchviewUserControl.ValueControlEnabled = true;
            this.fliSketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.Combobox;
            this.fliSketchviewUserControl.ValueControlWidth = 90F;
            this.fliSketchviewUserControl.WTooltipText = "";
            // 
            // fluSketchviewUserControl
            // 
            this.fluSketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("fluSketchviewUserControl.EnumItems")));
            resources.ApplyResources(this.fluSketchviewUserControl, "fluSketchviewUserControl");
            this.fluSketchviewUserControl.GroupName = null;
            this.fluSketchviewUserControl.HideLongLabel = true;
            this.fluSketchviewUserControl.HideModifySymbol = false;
            this.fluSketchviewUserControl.IsAcceptDiscard = false;
            this.fluSketchviewUserControl.LabelText = "Motor fluxing [FLU]";
            this.fluSketchviewUserControl.LabelWidth = 220F;
            this.fluSketchviewUserControl.LinkedParameterName = "FLU";
            this.fluSketchviewUserControl.MaxValue = "";
            this.fluSketchviewUserControl.MinValue = "";
            this.fluSketchviewUserControl.Name = "fluSketchviewUserControl";
            this.fluSketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Numeric;
            this.fluSketchviewUserControl.Value = "";
            this.fluSketchviewUserControl.ValueControlEnabled = true;
            this.fluSketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.Combobox;
            this.fluSketchviewUserControl.ValueControlWidth = 90F;
            this.fluSketchviewUserControl.WTooltipText = "";
            // 
            // cttSketchviewUserControl
            // 
            this.cttSketchviewUserControl.EnumItems = ((System.Collections.ObjectModel.Collection<string>)(resources.GetObject("cttSketchviewUserControl.EnumItems")));
            resources.ApplyResources(this.cttSketchviewUserControl, "cttSketchviewUserControl");
            this.cttSketchviewUserControl.GroupName = null;
            this.cttSketchviewUserControl.HideLongLabel = true;
            this.cttSketchviewUserControl.HideModifySymbol = false;
            this.cttSketchviewUserControl.IsAcceptDiscard = false;
            this.cttSketchviewUserControl.LabelText = "Motor control type [CTT]";
            this.cttSketchviewUserControl.LabelWidth = 220F;
            this.cttSketchviewUserControl.LinkedParameterName = "CTT";
            this.cttSketchviewUserControl.MaxValue = "";
            this.cttSketchviewUserControl.MinValue = "";
            this.cttSketchviewUserControl.Name = "cttSketchviewUserControl";
            this.cttSketchviewUserControl.SketchviewUserControlType = CommonDtmShared.Common.SketchviewUserControlType.Numeric;
            this.cttSketchviewUserControl.Value = "";
            this.cttSketchviewUserControl.ValueControlEnabled = true;
            this.cttSketchviewUserControl.ValueControlType = CommonDtmShared.Common.ValueControlType.Combobox;
            this.cttSketchviewUserControl.ValueControlWidth = 90F;
            this.cttSketchviewUserControl.WTooltipText = "";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Name = "label2";
            // 
            // MotorCharacteristicsAdvanced
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.grpMotorPower);
            this.Controls.Add(this.grpMotorFluxing);
            this.Name = "MotorCharacteristicsAdvanced";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
            this.grpMotorPower.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.grpMotorFluxing.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
