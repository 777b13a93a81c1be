// Stand-in for the common DTM panels' import status dialog: the state of a configuration's download to the drive, open until it ends.
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace CommonDtmPanels.Dialogs
{
    /// <summary>
    /// User data: the import's status (an object with ImportCompleted and Status). The dialog shows the status and closes
    /// once the import has completed; Result[0] is the last status text.
    /// </summary>
    public class ImportStatusDialog : PSDialogBoxStandard
    {
        private readonly Label status;
        private object importStatus;

        public ImportStatusDialog()
        {
            status = new Label { Dock = DockStyle.Fill, Text = "Import in progress" };
            Size = new Size(360, 80);
            Controls.Add(status);
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            importStatus = userData?.FirstOrDefault(d => d != null && d.GetType().GetProperty("ImportCompleted") != null);
        }

        /// <summary>OK is taken once the import has completed: until then the dialog stays open.</summary>
        protected override bool ValidateDialog()
        {
            while (importStatus != null && !(bool)Read("ImportCompleted"))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            if (importStatus != null && Read("Status") is string text) status.Text = text;
            Result[0] = status.Text;
            return true;
        }

        private object Read(string property)
        {
            return importStatus.GetType().GetProperty(property).GetValue(importStatus);
        }
    }
}
