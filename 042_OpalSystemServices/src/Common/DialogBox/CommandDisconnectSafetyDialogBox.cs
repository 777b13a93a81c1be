/*
 * A hazard-precaution safety popup for the command disconnect case, filled with resource texts in
 * its constructor. SetUserData uses the message style in userData[1] to rebuild the popup's button
 * set. YES gives view-and-send without cancel, and RETRY gives view-and-send with a cancel button
 * that is forced on. Any other style keeps the view-send-cancel layout set in the constructor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

// Resources
using OpalSystemServices.Properties;

using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Common.PropertyModel;

using GUIManager;

using GUIDeviceLibrary.SafetyPopup;

using RENLAVO.SysDev.Architecture;
using DD.FM;

using DD.FM.Architecture.SafetyParams;

namespace OpalSystemServices.Common.DialogBox
{
    public class CommandDisconnectSafetyDialogBox : GenericSafetyDialogBox
    {
        private IContainer components = null;

        public CommandDisconnectSafetyDialogBox() : base(eSafetyType.PS_HAZARD_PRECAUTION, OpalSystemServices.Properties.Resources.COMMAND_DISCONNECT_SAFETY_DIALOGBOX_TITLE, ePopupButtonType.ViewAndSendAndCancel)
        {
            // The dialog's own title is set to one space; the popup's title comes from the
            // resource passed to the base constructor.
            this.Title = " ";
            this.StatementOfHazard = OpalSystemServices.Properties.Resources.COMMAND_DISCONNECT_SAFETY_DIALOGBOX_HEADER;
            this.StatementOfAvoidance = OpalSystemServices.Properties.Resources.COMMAND_DISCONNECT_SAFETY_DIALOGBOX_BODY;
            this.StatementOfConsequence = OpalSystemServices.Properties.Resources.COMMAND_DISCONNECT_SAFETY_DIALOGBOX_FAILURE;
            InitializeComponent();
        }

        public override void SetUserData(params object[] userData)
        {
            // Base handling runs first; the reinitialization below then replaces whatever button
            // layout was in place.
            base.SetUserData(userData);
            // userData[1] must hold a MsgStyle; any other type fails this cast with an
            // InvalidCastException.
            MsgStyle msgStyle = (MsgStyle)userData[1];

            if (msgStyle == MsgStyle.MsgStyle_YES)
            {
                this.safetyPopupControl.InitializeSafetyPopup(eSafetyType.PS_HAZARD_PRECAUTION, OpalSystemServices.Properties.Resources.COMMAND_DISCONNECT_SAFETY_DIALOGBOX_TITLE, ePopupButtonType.ViewAndSend);
            }
            else if (msgStyle == MsgStyle.MsgStyle_RETRY)
            {
                this.safetyPopupControl.InitializeSafetyPopup(eSafetyType.PS_HAZARD_PRECAUTION, OpalSystemServices.Properties.Resources.COMMAND_DISCONNECT_SAFETY_DIALOGBOX_TITLE, ePopupButtonType.ViewAndSendAndCancel);
                // The true argument searches all nested controls by name, because the cancel
                // button sits inside the popup control's hierarchy. If nothing is found, the state
                // is left as initialized.
                var elements = safetyPopupControl.Controls.Find("buttonCancel", true);
                if (elements.Length > 0)
                {
                    elements[0].Enabled = true;
                    elements[0].Visible = true;
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
