/*
 * Safety confirmation popup for topology modification, built on GenericSafetyDialogBox. The
 * constructor fills the hazard, avoidance and consequence texts with the generic modify wording.
 * SetUserData then rebuilds the buttons from the MsgStyle in userData[1]. When a third entry is
 * present, it switches the texts to the downgrade or upgrade wording.
 */
using DD.FM;
using DD.FM.Architecture.SafetyParams;
using GUIDeviceLibrary.SafetyPopup;
using OpalDtmKernelPanels.Properties;
using System.Windows.Forms;

namespace OpalDtmKernelPanels.TopologyPanel
{
    public class ModifyTopologySafetyDialogBox : GenericSafetyDialogBox
    {
        private System.ComponentModel.IContainer components;

        public ModifyTopologySafetyDialogBox() : base(eSafetyType.DialogBox, Resources.ModifyTitle, ePopupButtonType.OkCancel)
        {
            
            // The title is a single space rather than the resource title given to the base
            // constructor.
            Title = " ";
            StatementOfHazard = Resources.MODIFY_SAFETY_DIALOGBOX_HEADER;
            StatementOfAvoidance = Resources.MODIFY_SAFETY_DIALOGBOX_BODY;
            StatementOfConsequence = Resources.MODIFY_SAFETY_DIALOGBOX_FAILURE;
            InitializeComponent();
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            // Callers must pass at least two elements, and the second must be a MsgStyle;
            // otherwise the index or the cast throws.
            MsgStyle mStyle = (MsgStyle)userData[1];
            if (mStyle == MsgStyle.Information)
            {
                safetyPopupControl.InitializeSafetyPopup(eSafetyType.DialogBox, Resources.ModifyTitle, ePopupButtonType.Ok);
            }
            else if (mStyle == MsgStyle.OkCancel)
            {
                safetyPopupControl.InitializeSafetyPopup(eSafetyType.DialogBox, Resources.ModifyTitle, ePopupButtonType.OkCancel);
                //Enabling Cancel Button.
                Control[] arrButton = safetyPopupControl.Controls.Find("buttonCancel", true);
                if (arrButton.Length > 0)
                {
                    arrButton[0].Enabled = true;
                    arrButton[0].Visible = true;
                }
            }
            else if (mStyle == MsgStyle.YesNoCancel)
            {
                safetyPopupControl.InitializeSafetyPopup(eSafetyType.DialogBox, Resources.ModifyTitle, ePopupButtonType.YesNoCancel);
            }

            // The third element is optional. It is matched by exact, case-sensitive ToString text,
            // and any other value keeps the current texts.
            if (userData.Length > 2)
            {
                if (userData[2].ToString() == "Downgrade")
                {
                    StatementOfHazard = Resources.DOWN_GRADE_DIALOGBOX_HEADER;
                    StatementOfAvoidance = Resources.DOWN_GRADE_DIALOGBOX_BODY;
                    StatementOfConsequence = Resources.MODIFY_SAFETY_DIALOGBOX_FAILURE;
                }
                else if (userData[2].ToString() == "Upgrade")
                {
                    StatementOfHazard = Resources.MODIFY_SAFETY_DIALOGBOX_HEADER;
                    // An upgrade keeps the modify header and uses the upgrade body. The
                    // consequence text is the same in both branches.
                    StatementOfAvoidance = Resources.UP_GRADE_DIALOGBOX_BODY;
                    StatementOfConsequence = Resources.MODIFY_SAFETY_DIALOGBOX_FAILURE;
                }
            }

        }

        #region "Component Designer Generated Code"

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModifyTopologySafetyDialogBox));
            SuspendLayout();
            //
            //safetyPopupControl.PSBackColor
            //
            safetyPopupControl.PSBackColor.AttributeName = "";
            safetyPopupControl.PSBackColor.AttributeType = "";
            safetyPopupControl.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            //
            //safetyPopupControl.PSVisible
            //
            safetyPopupControl.PSVisible.AttributeName = "";
            safetyPopupControl.PSVisible.AttributeType = "";
            safetyPopupControl.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            //
            //safetyPopupControl.PSWidgetIdentifer
            //
            safetyPopupControl.PSWidgetIdentifer.AttributeName = "";
            safetyPopupControl.PSWidgetIdentifer.AttributeType = "";
            safetyPopupControl.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "ModifyTopologySafetyDialogBox";
            //
            //ModifyTopologySafetyDialogBox.PSBackColor
            //
            PSBackColor.AttributeName = "";
            PSBackColor.AttributeType = "";
            PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            //
            //ModifyTopologySafetyDialogBox.PSVisible
            //
            PSVisible.AttributeName = "";
            PSVisible.AttributeType = "";
            PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            //
            //ModifyTopologySafetyDialogBox.PSWidgetIdentifer
            //
            PSWidgetIdentifer.AttributeName = "";
            PSWidgetIdentifer.AttributeType = "";
            PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            ResumeLayout(false);
        }
        #endregion
    }
}
