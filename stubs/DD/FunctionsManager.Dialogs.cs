// Stand-in for the frame's functions manager: the complex dialogs it shows (the project's own dialog boxes).
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.DialogBox;
using Host;

namespace DD.FM.Architecture
{
    public partial class FunctionsManagerBrick
    {
        /// <summary>
        /// Shows the dialog that the device description registers under this id (&lt;Dialog id class/&gt;) in a window
        /// of its own, builds its layout and hands it the user data; then plays the run's answer: "Cancel" closes it,
        /// another answer is the control the user chooses (by name or text), no answer leaves it as it is; then OK.
        /// Returns the dialog's Result once it validates, else null.
        /// </summary>
        public object[] DisplayComplexDialogBox(string dialogId, params object[] userData)
        {
            Type dialogType = DialogType(dialogId);
            if (dialogType == null) return null;
            using (var dialog = (PSDialogBoxStandard)Activator.CreateInstance(dialogType))
            using (var window = new Form { Text = dialogId, FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = dialog.Size, ShowInTaskbar = false })
            {
                dialog.Dock = DockStyle.Fill;
                window.Controls.Add(dialog);
                dialog.BuildLayout(dialogId);
                dialog.SetUserData(userData);
                window.Show();
                Application.DoEvents();
                DialogShown?.Invoke(dialogId, dialog);
                string answer = (Kernel as Kernel)?.NextDialogAnswer();
                bool accepted = answer != "Cancel" && (answer == null || dialog.Choose(answer)) && dialog.ValidateOk();
                window.Close();
                return accepted ? dialog.Result : null;
            }
        }

        private Type DialogType(string dialogId)
        {
            var description = new XmlDocument();
            description.Load(Path.Combine(Kernel.FilesManager.DataFolder, DtmHost.DescriptionFile));
            foreach (XmlElement dialog in description.DocumentElement.SelectNodes("Dialog"))
            {
                if (dialog.GetAttribute("id") == dialogId) return DtmHost.FindType(dialog.GetAttribute("class"));
            }
            return null;
        }
    }
}
