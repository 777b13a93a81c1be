// Stand-in for the drive: the settings by which the frame reaches it (its address on the link).
using System.Xml;

namespace Drive
{
    public partial class SimulatedDrive
    {
        /// <summary>
        /// The frame's connection settings, an &lt;MBAddress protocolId ipaddress tcpport unitid/&gt; or &lt;MBAddress
        /// protocolId address baudrate/&gt; buffer; null when the run gives none.
        /// </summary>
        public string ConnectionInfo { get; set; }

        /// <summary>&lt;Connection protocolId ipaddress tcpport unitid/&gt; or &lt;Connection protocolId address baudrate/&gt;.</summary>
        private void LoadConnectionState(XmlElement root)
        {
            var connection = root.SelectSingleNode("Connection") as XmlElement;
            if (connection == null) return;
            var buffer = new XmlDocument().CreateElement("MBAddress");
            foreach (XmlAttribute attribute in connection.Attributes)
            {
                buffer.SetAttribute(attribute.Name, attribute.Value);
            }
            ConnectionInfo = buffer.OuterXml;
        }
    }
}
