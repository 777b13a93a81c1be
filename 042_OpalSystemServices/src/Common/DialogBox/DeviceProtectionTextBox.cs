/*
 * A TextBox whose default right-click editing menu can be replaced by an empty ContextMenu through
 * SetEmptyContextMenu. Until that call it behaves as a plain TextBox.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace OpalSystemServices.Common.DialogBox
{
    public class DeviceProtectionTextBox : TextBox
    {
        private IContainer components = null;

        public ContextMenu ctxMenu = new ContextMenu();

        public DeviceProtectionTextBox()
        {
        }

        public void SetEmptyContextMenu()
        {
            // Assigning a ContextMenu with no items makes right-click show nothing instead of the
            // built-in cut, copy and paste menu.
            this.ContextMenu = ctxMenu;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
