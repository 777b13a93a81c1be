// Stand-in for the GUI library's dialog boxes: the results of a dialog, its command bar of buttons, its title, layout and closing.
using System.Windows.Forms;
using GUILibraryInterfaces.Common;

namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>The button a dialog was closed with (the callers' spellings of Yes included).</summary>
    public enum DialogBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        YES = Yes,
        No = 7
    }

    public partial class PSDialogBoxStandard
    {
        private CommandBar commandBar;

        /// <summary>The dialog's bar of buttons, at its bottom; its buttons follow its DialogBoxStyle.</summary>
        public CommandBar CommandBar
        {
            get
            {
                if (commandBar == null)
                {
                    commandBar = new CommandBar { Dock = DockStyle.Bottom };
                    Controls.Add(commandBar);
                }
                return commandBar;
            }
        }

        /// <summary>The title the frame shows on the dialog's window.</summary>
        public string Title { get; set; }

        /// <summary>True once the dialog asked the frame to close it.</summary>
        public bool Closed { get; private set; }

        /// <summary>The frame builds the dialog's layout before it hands it the user data; the context is the dialog id.</summary>
        public virtual void BuildLayout(string context)
        {
        }

        /// <summary>Asks the frame to close the dialog; the frame closes its window once the user's action is done.</summary>
        public void CloseDialogBox()
        {
            Closed = true;
        }
    }
}

namespace GUILibraryInterfaces.Common
{
    using GUILibraryInterfaces.DialogBox;

    /// <summary>A bar of dialog buttons: OK alone (style OK) or OK and Cancel (Standard); a click tells the result.</summary>
    public class CommandBar : FlowLayoutPanel
    {
        public delegate void CommandBarActionHandler(object sender, int result);

        private DialogBoxStyle dialogBoxStyle;

        public CommandBar()
        {
            FlowDirection = FlowDirection.RightToLeft;
            Height = 34;
            DialogBoxStyle = DialogBoxStyle.Standard;
        }

        public event CommandBarActionHandler ButtonClickedEvent;

        public DialogBoxStyle DialogBoxStyle
        {
            get { return dialogBoxStyle; }
            set
            {
                dialogBoxStyle = value;
                Controls.Clear();
                var results = value == DialogBoxStyle.OK ? new[] { DialogBoxResult.OK } : new[] { DialogBoxResult.Cancel, DialogBoxResult.OK };
                foreach (DialogBoxResult result in results)
                {
                    var button = new Button { Name = "button" + result, Text = result.ToString() };
                    button.Click += (sender, e) => ButtonClickedEvent?.Invoke(this, (int)result);
                    Controls.Add(button);
                }
            }
        }
    }
}
