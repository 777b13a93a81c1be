// Stand-in for the GUI device library's safety pop-up: a safety message (hazard, avoidance, consequence) with its buttons, shown as a frame dialog.
using System.Drawing;
using System.Windows.Forms;
using DD.FM.Architecture.SafetyParams;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;

namespace GUIDeviceLibrary.SafetyPopup
{
    /// <summary>
    /// A dialog that shows a safety pop-up: Result[0] is the button the user chose, as the number of its
    /// DialogBoxResult (View and Send are Yes and OK); until then the pop-up's first button, its default.
    /// </summary>
    public class GenericSafetyDialogBox : PSDialogBoxStandard
    {
        protected SafetyPopupControl safetyPopupControl;

        public GenericSafetyDialogBox(eSafetyType safetyType, string title, ePopupButtonType buttons)
        {
            safetyPopupControl = new SafetyPopupControl { Name = "safetyPopupControl", Dock = DockStyle.Fill };
            safetyPopupControl.Initialized += defaultResult => Result[0] = defaultResult;
            safetyPopupControl.ButtonClicked += result =>
            {
                Result[0] = result;
                CloseDialogBox();
            };
            Controls.Add(safetyPopupControl);
            Size = new Size(420, 240);
            safetyPopupControl.InitializeSafetyPopup(safetyType, title, buttons);
        }

        public string StatementOfHazard
        {
            get { return safetyPopupControl.StatementOfHazard; }
            set { safetyPopupControl.StatementOfHazard = value; }
        }

        public string StatementOfAvoidance
        {
            get { return safetyPopupControl.StatementOfAvoidance; }
            set { safetyPopupControl.StatementOfAvoidance = value; }
        }

        public string StatementOfConsequence
        {
            get { return safetyPopupControl.StatementOfConsequence; }
            set { safetyPopupControl.StatementOfConsequence = value; }
        }
    }

    /// <summary>The pop-up itself: its kind and title, the three statements and its buttons (Cancel hidden until shown).</summary>
    public class SafetyPopupControl : UserControl
    {
        private readonly Label header = new Label { Name = "labelHeader", Dock = DockStyle.Top, Height = 24, Font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold) };
        private readonly Label hazard = new Label { Name = "labelHazard", Dock = DockStyle.Top, Height = 40 };
        private readonly Label avoidance = new Label { Name = "labelAvoidance", Dock = DockStyle.Top, Height = 60 };
        private readonly Label consequence = new Label { Name = "labelConsequence", Dock = DockStyle.Top, Height = 40 };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Name = "panelButtons", Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };

        public SafetyPopupControl()
        {
            PSBackColor = new PSProperty();
            PSVisible = new PSProperty();
            PSWidgetIdentifer = new PSProperty();
            Controls.Add(buttons);
            Controls.Add(consequence);
            Controls.Add(avoidance);
            Controls.Add(hazard);
            Controls.Add(header);
        }

        /// <summary>The pop-up's buttons are (re)built; the argument is the result of its default button.</summary>
        public event System.Action<int> Initialized;

        public event System.Action<int> ButtonClicked;

        public PSProperty PSBackColor { get; private set; }

        public PSProperty PSVisible { get; private set; }

        public PSProperty PSWidgetIdentifer { get; private set; }

        public string StatementOfHazard
        {
            get { return hazard.Text; }
            set { hazard.Text = value; }
        }

        public string StatementOfAvoidance
        {
            get { return avoidance.Text; }
            set { avoidance.Text = value; }
        }

        public string StatementOfConsequence
        {
            get { return consequence.Text; }
            set { consequence.Text = value; }
        }

        /// <summary>Sets the kind, the title and the buttons: Ok, Ok/Cancel, Yes/No/Cancel, View/Send, View/Send/Cancel.</summary>
        public void InitializeSafetyPopup(eSafetyType safetyType, string title, ePopupButtonType buttonType)
        {
            header.Text = (safetyType == eSafetyType.PS_HAZARD_PRECAUTION ? "HAZARD" : "SAFETY") + " - " + title;
            buttons.Controls.Clear();
            switch (buttonType)
            {
                case ePopupButtonType.Ok: AddButtons("OK"); break;
                case ePopupButtonType.OkCancel: AddButtons("OK", "Cancel"); break;
                case ePopupButtonType.YesNoCancel: AddButtons("Yes", "No", "Cancel"); break;
                case ePopupButtonType.ViewAndSend: AddButtons("View", "Send"); break;
                case ePopupButtonType.ViewAndSendAndCancel: AddButtons("View", "Send", "Cancel"); break;
            }
            Initialized?.Invoke(ResultOf(buttonType == ePopupButtonType.YesNoCancel ? "Yes" : buttonType == ePopupButtonType.Ok || buttonType == ePopupButtonType.OkCancel ? "OK" : "View"));
        }

        private void AddButtons(params string[] names)
        {
            foreach (string name in names)
            {
                var button = new Button { Name = "button" + name, Text = name };
                if (name == "Cancel")
                {
                    button.Enabled = false;
                    button.Visible = false;
                }
                int result = ResultOf(name);
                button.Click += (sender, e) => ButtonClicked?.Invoke(result);
                buttons.Controls.Add(button);
            }
        }

        private static int ResultOf(string name)
        {
            switch (name)
            {
                case "OK":
                case "Send": return (int)DialogBoxResult.OK;
                case "Yes":
                case "View": return (int)DialogBoxResult.Yes;
                case "No": return (int)DialogBoxResult.No;
                default: return (int)DialogBoxResult.Cancel;
            }
        }
    }
}
