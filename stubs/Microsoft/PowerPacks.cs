// Stand-in for Microsoft.VisualBasic.PowerPacks (not on this machine): shapes drawn by the container that holds them.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    /// <summary>A shape drawn by its container.</summary>
    public abstract partial class Shape
    {
        public string Name { get; set; }

        public bool Enabled { get; set; } = true;

        public Color BorderColor { get; set; } = SystemColors.WindowText;

        public int BorderWidth { get; set; } = 1;

        public abstract void Draw(Graphics graphics);
    }

    /// <summary>A rectangle outline, with rounded corners when CornerRadius is set.</summary>
    public partial class RectangleShape : Shape
    {
        public Point Location { get; set; }

        public Size Size { get; set; }

        public int CornerRadius { get; set; }

        /// <summary>
        /// Draws only the outline, in BorderColor and BorderWidth; the PowerPacks rectangle can
        /// also be filled (BackColor, BackStyle, FillColor, FillStyle), and this stub has no such
        /// properties.
        /// </summary>
        public override void Draw(Graphics graphics)
        {
            var bounds = new Rectangle(Location, Size);
            using (var pen = new Pen(BorderColor, BorderWidth))
            using (var path = new GraphicsPath())
            {
                int diameter = 2 * CornerRadius;
                if (diameter > 0)
                {
                    path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 180, 90);
                    path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 90);
                    path.AddArc(bounds.Right - diameter, bounds.Bottom - diameter, diameter, diameter, 0, 90);
                    path.AddArc(bounds.Left, bounds.Bottom - diameter, diameter, diameter, 90, 90);
                    path.CloseFigure();
                }
                else
                {
                    path.AddRectangle(bounds);
                }
                graphics.DrawPath(pen, path);
            }
        }
    }

    /// <summary>The shapes of a container; adding one redraws the container.</summary>
    public partial class ShapeCollection : Collection<Shape>
    {
        private readonly Control owner;

        public ShapeCollection(Control owner)
        {
            this.owner = owner;
        }

        public void AddRange(Shape[] shapes)
        {
            foreach (Shape shape in shapes) Add(shape);
        }

        protected override void InsertItem(int index, Shape item)
        {
            base.InsertItem(index, item);
            owner.Invalidate();
        }
    }

    /// <summary>A control that draws its shapes behind the other controls of its parent.</summary>
    public partial class ShapeContainer : UserControl
    {
        public ShapeContainer()
        {
            Shapes = new ShapeCollection(this);
        }

        public ShapeCollection Shapes { get; private set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Shape shape in Shapes) shape.Draw(e.Graphics);
        }
    }
}
