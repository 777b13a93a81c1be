// Stand-in for the drive: the sessions that tools open on it and the transfer rights another tool's session holds.
using System.Xml;

namespace Drive
{
    public partial class SimulatedDrive
    {
        /// <summary>True between this tool's OpenSession and CloseSession.</summary>
        public bool SessionOpen { get; private set; }

        /// <summary>True while another tool's session holds the drive's transfer rights.</summary>
        public bool OtherSessionOpen { get; set; }

        private void RegisterSessionHandlers()
        {
            handlers["OpenSession"] = arguments => SetSession(true);
            handlers["CloseSession"] = arguments => SetSession(false);
            // {true, transfer rights empty}: the rights are empty unless another tool's session holds them.
            handlers["GetSessionInfo"] = arguments => new object[] { true, !OtherSessionOpen };
        }

        /// <summary>&lt;Session other="true"/&gt;: another tool holds a session on the drive.</summary>
        private void LoadSessionState(XmlElement root)
        {
            var session = root.SelectSingleNode("Session") as XmlElement;
            OtherSessionOpen = session != null && session.GetAttribute("other") == "true";
        }

        private object[] SetSession(bool open)
        {
            SessionOpen = open;
            Trace(open ? "session opened" : "session closed");
            return new object[] { true };
        }
    }
}
