// Stand-in for the DTM frame's user: the modal message boxes (MessageBox.Show) that the parts open are answered by the run.
using System;
using System.Linq;
using System.Windows.Forms;

namespace Host
{
    public partial class DtmHost
    {
        /// <summary>
        /// From now on, a modal message box that the parts open on this thread is answered: it is told to the kernel's
        /// notices ("MessageBox": its caption and the texts of its labels), then the button that the run's next answer
        /// names is pressed, else the box is closed (its default). A timer of this thread does it while the box's modal
        /// loop runs; it needs a display.
        /// </summary>
        public IDisposable AnswerMessageBoxes()
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    string text = string.Join(" ", Descendants(box).Where(c => c is Label || c.GetType().Name.Contains("Label")).Select(c => c.Text));
                    Kernel.ServicesManager.NotifyEvent("MessageBox", box.Text + (text.Length > 0 ? ": " + text : string.Empty));
                    string answer = Kernel.NextDialogAnswer();
                    Button button = Descendants(box).OfType<Button>().FirstOrDefault(b => string.Equals(b.Text.Replace("&", string.Empty), answer, StringComparison.OrdinalIgnoreCase));
                    if (button != null) button.PerformClick();
                    else box.Close();
                }
            };
            timer.Start();
            return timer;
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
