using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GUIManager.Architecture;
using Host;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalDtm.Tests.Panels
{
    /// <summary>The panels as the example opens them: through the host's GUI manager, by panel id.</summary>
    public static class PanelHost
    {
        public const string Drive = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|";
        public const string Ram = Drive + "CFG#RAM|PRM#";

        public static GUIManagerBrick Gui(this DtmHost host)
        {
            return host.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single();
        }

        /// <summary>The events the presenters send to this panel from now on.</summary>
        public static List<UiEventMessage> Events(this DtmHost host, string panelId)
        {
            var events = new List<UiEventMessage>();
            host.Gui().HMIEventsSent += (id, sent) => { if (id == panelId) events.AddRange(sent); };
            return events;
        }

        public static UiResponseMessage Request(this DtmHost host, string panelId, UiRequestMessage request)
        {
            return host.Gui().TreatRequests(panelId, new[] { request })[0];
        }

        public static object GetInfo(this DtmHost host, string panelId, string infoId, params object[] arguments)
        {
            var response = (GetInfoRsp)host.Request(panelId, new GetInfoRqst(panelId) { InfoId = infoId, arguments = arguments });
            return response.Value;
        }

        public static void Set(this DtmHost host, string path, string value)
        {
            host.Attribute(path).ChangeFromString(null, value);
        }

        /// <summary>The controls of a panel, all levels down, of one type.</summary>
        public static List<T> Find<T>(Control control) where T : Control
        {
            var found = new List<T>();
            foreach (Control child in control.Controls)
            {
                if (child is T match) found.Add(match);
                found.AddRange(Find<T>(child));
            }
            return found;
        }

        /// <summary>The texts the labels of a control show.</summary>
        public static List<string> Texts(Control control)
        {
            return Find<Label>(control).Select(label => label.Text).ToList();
        }
    }
}
