// Stand-in for the GUI library's panel controls: a plain label control and a label/value row.
using System.Drawing;
using System.Windows.Forms;

namespace GUILibraryInterfaces.Panel
{
    /// <summary>A control showing one text, known by an id.</summary>
    public partial class LabelUserControl : UserControl
    {
        private readonly Label label;

        public LabelUserControl()
        {
            label = new Label { AutoSize = true, Location = new Point(3, 3) };
            Controls.Add(label);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        public string Id { get; set; }

        public string LabelText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public Font LabelFont
        {
            get { return label.Font; }
            set { label.Font = value; }
        }

        public Color LabelForeColor
        {
            get { return label.ForeColor; }
            set { label.ForeColor = value; }
        }
    }

    /// <summary>A row showing a name (in its own colour) and a value beside it.</summary>
    public partial class SummaryLabelValueControl : UserControl
    {
        private readonly Label nameLabel;
        private readonly Label valueLabel;

        public SummaryLabelValueControl()
        {
            nameLabel = new Label { Dock = DockStyle.Left, Width = 300, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(10, 0, 0, 0) };
            valueLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(valueLabel);
            Controls.Add(nameLabel);
        }

        public string LabelText
        {
            get { return nameLabel.Text; }
            set { nameLabel.Text = value; }
        }

        public string LabelValue
        {
            get { return valueLabel.Text; }
            set { valueLabel.Text = value; }
        }

        public Color LabelNameColor
        {
            get { return nameLabel.ForeColor; }
            set { nameLabel.ForeColor = value; }
        }
    }
}
