// Stand-in for the GUI library's standard dialog box: the content of a frame dialog, its user data and its result.
using System;
using System.Linq;
using System.Windows.Forms;
using GUILibraryInterfaces.Common.PropertyModel;

namespace GUILibraryInterfaces.DialogBox
{
    public enum DialogBoxStyle
    {
        Standard,
        OK
    }

    /// <summary>
    /// The content of a dialog that the frame shows in its own window: the frame hands it the user data, the user
    /// sets its controls, and on OK the frame asks ValidateDialog and, when it agrees, returns Result.
    /// </summary>
    public partial class PSDialogBoxStandard : UserControl
    {
        public PSDialogBoxStandard()
        {
            PSBackColor = new PSProperty();
            PSVisible = new PSProperty();
            PSWidgetIdentifer = new PSProperty();
            Result = new object[1];
        }

        public PSProperty PSBackColor { get; private set; }

        public PSProperty PSVisible { get; private set; }

        public PSProperty PSWidgetIdentifer { get; private set; }

        public DialogBoxStyle DialogBoxStyle { get; set; }

        /// <summary>The data the frame handed to the dialog.</summary>
        public object[] UserData { get; private set; }

        /// <summary>What the dialog gives back to the caller once validated.</summary>
        public object[] Result { get; protected set; }

        public virtual void SetUserData(params object[] userData)
        {
            UserData = userData;
        }

        /// <summary>Checks the user's input on OK and fills Result; false keeps the dialog open.</summary>
        protected virtual bool ValidateDialog()
        {
            return true;
        }

        /// <summary>The frame's OK button: true when the dialog accepts its input.</summary>
        public bool ValidateOk()
        {
            return ValidateDialog();
        }

        /// <summary>
        /// The user's action given as an answer: the control named so (by its Name or its Text) is checked when it
        /// is a radio button or a check box, clicked when it is a button. False when no control has that name.
        /// </summary>
        public bool Choose(string answer)
        {
            Control control = Descendants(this).FirstOrDefault(c => c.Name == answer)
                              ?? Descendants(this).FirstOrDefault(c => string.Equals(c.Text, answer, StringComparison.OrdinalIgnoreCase));
            switch (control)
            {
                case RadioButton radio: radio.Checked = true; return true;
                case CheckBox check: check.Checked = !check.Checked; return true;
                case Button button: button.PerformClick(); return true;
                default: return false;
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child)) yield return grandChild;
            }
        }
    }
}
