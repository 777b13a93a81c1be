// Stand-in for the common DTM panels' sketch view control: a parameter's label and its value in a text box or a combo box.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using CommonDtmShared.Common;

namespace CommonDtmPanels.Common
{
    /// <summary>
    /// A sketch view control: the label (LabelWidth wide) and the value of the parameter named by LinkedParameterName,
    /// in a combo box of the EnumItems (Combobox), a read-only text box (SimpleCommand, TextBoxReadonly) or a text box
    /// (ValueControlWidth wide). Leaving an edited control raises its Validated event, as any WinForms control does.
    /// </summary>
    public partial class SketchviewUserControl : UserControl
    {
        private readonly Label label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Location = Point.Empty };
        private Control valueControl;
        private ValueControlType valueControlType;
        private Collection<string> enumItems = new Collection<string>();
        private string value = string.Empty;
        private bool valueControlEnabled = true;
        private float valueControlWidth = 100F;

        public SketchviewUserControl()
        {
            Controls.Add(label);
            ValueControlType = ValueControlType.TextBox;
            LabelWidth = 150F;
        }

        public string LinkedParameterName { get; set; }

        public string GroupName { get; set; }

        public bool HideLongLabel { get; set; }

        public bool HideModifySymbol { get; set; }

        public bool IsAcceptDiscard { get; set; }

        public string MinValue { get; set; }

        public string MaxValue { get; set; }

        public string WTooltipText { get; set; }

        public SketchviewUserControlType SketchviewUserControlType { get; set; }

        public string LabelText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public float LabelWidth
        {
            get { return label.Width; }
            set
            {
                label.Size = new Size((int)value, 22);
                valueControl.Left = label.Width + 2;
            }
        }

        public float ValueControlWidth
        {
            get { return valueControlWidth; }
            set
            {
                valueControlWidth = value;
                valueControl.Width = (int)value;
            }
        }

        public ValueControlType ValueControlType
        {
            get { return valueControlType; }
            set
            {
                valueControlType = value;
                if (valueControl != null)
                {
                    Controls.Remove(valueControl);
                    valueControl.Dispose();
                }
                valueControl = value == ValueControlType.Combobox
                    ? new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }
                    : (Control)new TextBox { ReadOnly = value == ValueControlType.SimpleCommand || value == ValueControlType.TextBoxReadonly };
                valueControl.Location = new Point(label.Width + 2, 0);
                valueControl.Width = (int)valueControlWidth;
                valueControl.Enabled = valueControlEnabled;
                Controls.Add(valueControl);
                ShowItems();
                ShowValue();
            }
        }

        /// <summary>The labels a combo box offers.</summary>
        public Collection<string> EnumItems
        {
            get { return enumItems; }
            set
            {
                enumItems = value ?? new Collection<string>();
                ShowItems();
                ShowValue();
            }
        }

        /// <summary>The value shown, or the one the user chose or typed.</summary>
        public string Value
        {
            get
            {
                var comboBox = valueControl as ComboBox;
                return comboBox != null ? (comboBox.SelectedItem as string ?? value) : valueControl.Text;
            }
            set
            {
                this.value = value ?? string.Empty;
                ShowValue();
            }
        }

        public bool ValueControlEnabled
        {
            get { return valueControlEnabled; }
            set
            {
                valueControlEnabled = value;
                valueControl.Enabled = value;
            }
        }

        private void ShowItems()
        {
            var comboBox = valueControl as ComboBox;
            if (comboBox == null) return;
            comboBox.Items.Clear();
            foreach (string item in enumItems) comboBox.Items.Add(item);
        }

        private void ShowValue()
        {
            var comboBox = valueControl as ComboBox;
            if (comboBox != null)
            {
                comboBox.SelectedIndex = comboBox.Items.IndexOf(value);
            }
            else
            {
                valueControl.Text = value;
            }
        }
    }
}
