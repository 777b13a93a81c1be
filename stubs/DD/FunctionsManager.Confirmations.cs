// Stand-in for the frame's functions manager: the frame's own confirmation dialogs that the parts open by id.
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace DD.FM.Architecture
{
    /// <summary>
    /// A confirmation of the frame: the texts of its user data with the buttons Yes and No, or OK alone when the user
    /// data asks for the OK style. Result is [the chosen DialogBoxResult as a number, the user data]; until the user
    /// chooses, the default button's: No, or OK.
    /// </summary>
    public class ConfirmationDialog : PSDialogBoxStandard
    {
        private readonly Label message = new Label { Name = "labelMessage", Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Name = "panelButtons", Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };

        public ConfirmationDialog()
        {
            Controls.Add(message);
            Controls.Add(buttons);
            Size = new System.Drawing.Size(420, 160);
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            object[] items = userData ?? new object[0];
            message.Text = string.Join("\n", items.SelectMany(item => item is string text ? new[] { text } : (item as IEnumerable)?.OfType<string>() ?? new string[0]));
            bool okOnly = items.Any(item => item is System.Enum style && style.ToString() == DialogBoxStyle.OK.ToString());
            buttons.Controls.Clear();
            foreach (DialogBoxResult choice in okOnly ? new[] { DialogBoxResult.OK } : new[] { DialogBoxResult.No, DialogBoxResult.Yes })
            {
                var button = new Button { Name = "button" + choice, Text = choice.ToString() };
                button.Click += (sender, e) => Choose(choice);
                buttons.Controls.Add(button);
            }
            Result = new object[] { (int)(okOnly ? DialogBoxResult.OK : DialogBoxResult.No), userData };
        }

        private void Choose(DialogBoxResult choice)
        {
            Result = new object[] { (int)choice, UserData };
            CloseDialogBox();
        }
    }
}
