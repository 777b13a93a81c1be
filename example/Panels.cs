using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using BindingFlags = System.Reflection.BindingFlags;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GUILibraryInterfaces.BaseClassContainer;
using GUIManager.Architecture;
using GUIManager.Common;
using Host;
using KernelInterfaces.Techno;
using Newtonsoft.Json;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalDtm.Example
{
    /// <summary>The panel commands: panels opened through the GUI manager, and requests sent to a panel's presenter.</summary>
    public static partial class Program
    {
        private static readonly Dictionary<string, Form> openPanels = new Dictionary<string, Form>();

        /// <summary>The GUI manager; the events its presenters send to their panels are printed.</summary>
        private static GUIManagerBrick Gui(DtmHost host)
        {
            GUIManagerBrick gui = host.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().FirstOrDefault() ?? throw new InvalidOperationException("no GUI manager");
            if (!printing.Contains(gui))
            {
                printing.Add(gui);
                gui.HMIEventsSent += (panelId, events) => Console.WriteLine("  " + panelId + " <- " + string.Join("; ", events.Select(Describe)));
            }
            return gui;
        }

        private static readonly HashSet<GUIManagerBrick> printing = new HashSet<GUIManagerBrick>();

        /// <summary>
        /// panel &lt;panel id&gt; [png file]: opens the panel in a form with its presenter joined (once; later calls show
        /// the same form) and prints the texts it shows; with a file name, saves a picture of it. A panel with no view
        /// only has its presenter created.
        /// </summary>
        private static string RunPanel(DtmHost host, string[] words)
        {
            GUIManagerBrick gui = Gui(host);
            string panelId = words[1];
            Form form;
            if (!openPanels.TryGetValue(panelId, out form))
            {
                PanelContainer view;
                try
                {
                    view = gui.OpenPanel(panelId);
                }
                catch (InvalidOperationException)
                {
                    return panelId + ": " + gui.GetPanelData(panelId).Presenter.GetType().Name + ", no view";
                }
                form = new Form { Text = panelId, ClientSize = view.Size, StartPosition = FormStartPosition.Manual, Location = Point.Empty };
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
                form.Show();
                openPanels[panelId] = form;
            }
            Application.DoEvents();
            Control shown = form.Controls[0];
            if (words.Length > 2)
            {
                using (var picture = new Bitmap(shown.Width, shown.Height))
                {
                    Draw(shown, picture, Point.Empty);
                    picture.Save(words[2], ImageFormat.Png);
                }
            }
            return panelId + ": " + string.Join(" | ", Texts(shown));
        }

        /// <summary>click &lt;panel id&gt; &lt;button text&gt;: presses that button of the open panel and prints the texts the panel then shows.</summary>
        private static string RunClick(string[] words)
        {
            Form form;
            if (!openPanels.TryGetValue(words[1], out form)) throw new ArgumentException("the panel " + words[1] + " is not open");
            string text = string.Join(" ", words.Skip(2));
            Button button = Buttons(form).FirstOrDefault(b => b.Text == text) ?? throw new ArgumentException("no button " + text);
            button.PerformClick();
            Application.DoEvents();
            return words[1] + ": " + string.Join(" | ", Texts(form.Controls[0]));
        }

        private static IEnumerable<Button> Buttons(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => child is Button button ? new[] { button } : Buttons(child));
        }

        /// <summary>Closes the panels the run opened (their layouts destroyed).</summary>
        private static void ClosePanels(DtmHost host)
        {
            foreach (KeyValuePair<string, Form> open in openPanels)
            {
                Gui(host).ClosePanel(open.Key, (PanelContainer)open.Value.Controls[0]);
                open.Value.Close();
            }
        }

        /// <summary>
        /// request &lt;panel id&gt; get|set|action &lt;id&gt; [value]: a request to the panel's presenter, and its answer. A get
        /// passes its words as arguments; a set or action value is text, or "&lt;type&gt; &lt;json&gt;" for an object of that
        /// class (List&lt;class&gt; for a list, Dictionary&lt;string,class&gt; for a map).
        /// </summary>
        private static string RunRequest(DtmHost host, string line, string[] words)
        {
            GUIManagerBrick gui = Gui(host);
            string panelId = words[1];
            string[] rest = words.Skip(4).ToArray();
            UiRequestMessage request;
            switch (words[2])
            {
                case "get":
                    request = new GetInfoRqst(panelId) { InfoId = words[3], arguments = rest.Length > 0 ? rest : null };
                    break;
                case "set":
                    request = new SetInfoRqst(panelId) { InfoId = words[3], Value = RequestValue(line, rest) };
                    break;
                case "action":
                    request = new PerformActionRqst(panelId) { ActionId = words[3], Arguments = RequestValue(line, rest) };
                    break;
                default:
                    throw new ArgumentException("unknown request " + words[2]);
            }
            UiResponseMessage[] responses = gui.TreatRequests(panelId, new[] { request }) ?? throw new ArgumentException("no panel " + panelId);
            return Describe(responses[0]);
        }

        private static object RequestValue(string line, string[] rest)
        {
            if (rest.Length == 0) return null;
            Type type = RequestType(rest[0]);
            if (type == null) return string.Join(" ", rest);
            return JsonConvert.DeserializeObject(line.Substring(line.IndexOf(rest[0], StringComparison.Ordinal) + rest[0].Length).Trim(), type);
        }

        private static Type RequestType(string name)
        {
            Match list = Regex.Match(name, @"^List<(.+)>$");
            if (list.Success) return RequestType(list.Groups[1].Value) is Type item ? typeof(List<>).MakeGenericType(item) : null;
            Match map = Regex.Match(name, @"^Dictionary<string,(.+)>$");
            if (map.Success) return RequestType(map.Groups[1].Value) is Type value ? typeof(Dictionary<,>).MakeGenericType(typeof(string), value) : null;
            if (!name.Contains(".")) return null;
            try
            {
                return DtmHost.FindType(name);
            }
            catch (TypeLoadException)
            {
                return null;
            }
        }

        /// <summary>Draws a control and then its visible children (the bottom of the z-order first) onto the picture.</summary>
        private static void Draw(Control control, Bitmap picture, Point offset)
        {
            using (var own = new Bitmap(Math.Max(1, control.Width), Math.Max(1, control.Height)))
            using (Graphics graphics = Graphics.FromImage(picture))
            {
                control.DrawToBitmap(own, new Rectangle(Point.Empty, control.Size));
                graphics.DrawImage(own, offset);
            }
            foreach (Control child in control.Controls.Cast<Control>().Reverse().Where(c => c.Visible))
            {
                Draw(child, picture, new Point(offset.X + child.Left, offset.Y + child.Top));
            }
        }

        /// <summary>The texts the visible controls show, in order.</summary>
        private static IEnumerable<string> Texts(Control control)
        {
            if (!control.Visible) yield break;
            if (!(control is Form) && !(control is UserControl) && !string.IsNullOrEmpty(control.Text)) yield return control.Text;
            foreach (Control child in control.Controls.Cast<Control>().OrderBy(c => c.Top).ThenBy(c => c.Left))
            {
                foreach (string text in Texts(child)) yield return text;
            }
        }

        /// <summary>A message or value as text; an object without a text of its own shows its public fields and properties.</summary>
        private static string Describe(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string text: return text;
                case EventInfo info: return info.InfoId + " = " + Describe(info.Value);
                case HMIEventMessage message: return message.EventId + " " + Describe(message.EventData);
                case GetInfoRsp response: return Describe(response.Value);
                case SetInfoRsp response: return "Success = " + response.Success;
                case PerformActionRspExt response: return "Success = " + response.Success + ", Result = " + Describe(response.Result);
                case PerformActionRsp response: return "Success = " + response.Success;
                case DataTable table: return "{ " + string.Join(", ", table.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))) + " }";
                case IDictionary map: return "{ " + string.Join(", ", map.Keys.Cast<object>().Select(k => k + " = " + Describe(map[k]))) + " }";
                case IEnumerable items: return "{ " + string.Join(", ", items.Cast<object>().Select(Describe)) + " }";
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value.ToString() != type.ToString()) return value.ToString();
            return "{" + string.Join(", ", type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + " = " + Describe(f.GetValue(value)))
                .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => p.Name + " = " + Describe(p.GetValue(value))))) + "}";
        }
    }
}
