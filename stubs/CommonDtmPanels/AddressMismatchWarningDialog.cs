// Stand-in for the common DTM panels' address mismatch warning: which drive address to keep, the connection's or the project's.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace CommonDtmPanels.Dialogs
{
    /// <summary>
    /// Shows both addresses and offers to keep the connection's ("COM", the default) or to take the project's ("DTM",
    /// or "DTM2" for the project's second address when it has one); Result holds the choice.
    /// </summary>
    public class AddressMismatchWarningDialog : PSDialogBoxStandard
    {
        private readonly Label message;
        private readonly RadioButton keepConnection;
        private readonly RadioButton useProject;
        private readonly RadioButton useProjectSecond;

        public AddressMismatchWarningDialog()
        {
            message = new Label { Location = new Point(8, 8), Size = new Size(380, 48) };
            keepConnection = new RadioButton { Name = "COM", Location = new Point(8, 60), Size = new Size(380, 20), Checked = true };
            useProject = new RadioButton { Name = "DTM", Location = new Point(8, 84), Size = new Size(380, 20) };
            useProjectSecond = new RadioButton { Name = "DTM2", Location = new Point(8, 108), Size = new Size(380, 20), Visible = false };
            Size = new Size(400, 140);
            Controls.AddRange(new Control[] { message, keepConnection, useProject, useProjectSecond });
        }

        public override void SetUserData(params object[] userData)
        {
            // The user data is the caller's AddressMismatchInfo, read by its property names.
            object info = userData != null ? userData.FirstOrDefault(d => d != null && d.GetType().GetProperty("ComAddress") != null) : null;
            if (info != null)
            {
                message.Text = "The drive is reached at " + Text(info, "ComAddress") + " (" + Text(info, "ComDeviceName") + "), the project holds "
                               + Text(info, "DtmAddress") + " (" + Text(info, "DtmDeviceName") + ").";
                keepConnection.Text = "Keep " + Text(info, "ComAddress");
                useProject.Text = "Use " + Text(info, "DtmAddress");
                useProjectSecond.Text = "Use " + Text(info, "DtmAddress2");
                useProjectSecond.Visible = !string.IsNullOrEmpty(Text(info, "DtmAddress2"));
            }
            base.SetUserData(userData);
        }

        private static string Text(object info, string property)
        {
            return info.GetType().GetProperty(property)?.GetValue(info) as string;
        }

        protected override bool ValidateDialog()
        {
            RadioButton chosen = new[] { keepConnection, useProject, useProjectSecond }.FirstOrDefault(r => r.Checked);
            Result[0] = chosen != null ? chosen.Name : keepConnection.Name;
            return true;
        }
    }
}
