// Stand-in for the frame's functions manager: the notice that a dialog is on screen.
using System;
using System.Windows.Forms;

namespace DD.FM.Architecture
{
    public partial class FunctionsManagerBrick
    {
        /// <summary>Raised with the dialog's id and content once a complex dialog is shown with its user data, before it is answered.</summary>
        public event Action<string, Control> DialogShown;
    }
}
