/*
 * Dialog box with Standard and Expert radio buttons, shown by the ChangeModeType service.
 * SetUserData checks one button according to the bool it receives. ValidateDialog writes true to
 * the first slot of Result when only Standard is checked and false otherwise, and always accepts.
 * Button texts and layout come from the form's resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using System.Resources;

namespace OpalChangeModeType
{
    /// <summary>
    /// Change Mode Type dialog box.
    /// </summary>
    public class OpalChangeModeType : PSDialogBoxStandard
    {
        #region Private Member

        //Declaring radio buttons
        private RadioButton radioBtnStandard;
        private RadioButton radioBtnExpert;
        private IContainer components;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public OpalChangeModeType()
        {
            this.InitializeComponent();

        }

        /// <summary>
        /// Set data.
        /// </summary>
        /// <param name="userData">User Data to set</param>
        public override void SetUserData(params object[] userData)
        {
            // userData[0] must be a bool: true checks Standard, false checks Expert.
            if ((bool)userData[0])
            {
                this.radioBtnStandard.Checked = true;
            }
            else
            {
                this.radioBtnExpert.Checked = true;
            }

            base.SetUserData(userData);
        }

        /// <summary>
        /// Validate dialog.
        /// </summary>
        /// <returns>returns the validation status</returns>
        protected override bool ValidateDialog()
        {            

            // Result must already be an object array with at least one element, since the choice
            // is written into slot 0.
            bool retVal = false;
            // If only Standard is selected.
            if (this.radioBtnStandard.Checked && (!this.radioBtnExpert.Checked))
            {
                retVal = true;
            }

            ((object[])this.Result)[0] = retVal;

            // Either choice is valid: the chosen mode goes back in Result.
            return true;
        }


        /// <summary>
        /// Disposes the component.
        /// </summary>
        /// <param name="disposing">If true dispose the managed resources</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Method will initialize radio buttons
        /// </summary>
        
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpalChangeModeType));
            this.radioBtnStandard = new System.Windows.Forms.RadioButton();
            this.radioBtnExpert = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // radioBtnStandard
            // 
            resources.ApplyResources(this.radioBtnStandard, "radioBtnStandard");
            this.radioBtnStandard.Name = "radioBtnStandard";
            this.radioBtnStandard.TabStop = true;
            this.radioBtnStandard.UseVisualStyleBackColor = true;
            // 
            // radioBtnExpert
            // 
            resources.ApplyResources(this.radioBtnExpert, "radioBtnExpert");
            this.radioBtnExpert.Name = "radioBtnExpert";
            this.radioBtnExpert.TabStop = true;
            this.radioBtnExpert.UseVisualStyleBackColor = true;
            // 
            // OpalChangeModeType
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioBtnExpert);
            this.Controls.Add(this.radioBtnStandard);
            this.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.Standard;
            this.Name = "OpalChangeModeType";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.nothing;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.nothing;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.nothing;
            this.Controls.SetChildIndex(this.radioBtnStandard, 0);
            this.Controls.SetChildIndex(this.radioBtnExpert, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
            
        }
    }
}
