// Stand-in for the frame's protocols manager: the physical protocol in use and the user's connection settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace RENLAVO.ProtMgr.Architecture
{
    public partial interface IProtocolsManagerPort
    {
        string GetWorkingPhysicalProtocol();
        object[] GetUserConnectionInfoAsObjects();
        bool SetUserConnectionInfo(string connectionInfo);
    }

    public partial class ProtocolsManagerPort
    {
        /// <summary>The ids of the physical protocols, by the names the device description gives.</summary>
        private static readonly Dictionary<string, string> ProtocolIds = new Dictionary<string, string>
        {
            { "ModbusSerial", "59629a40-285f-11db-a98b-0800200c9a66" },
            { "ModbusTCP", "59629a41-285f-11db-a98b-0800200c9a66" },
            { "EtherNetIP", "6cd80f51-019d-4e60-aeac-b10144943b4b" }
        };

        /// <summary>The id of the protocol the connection settings name, else of the device's protocol.</summary>
        public string GetWorkingPhysicalProtocol()
        {
            string protocolId = Connection()?.GetAttribute("protocolId");
            if (!string.IsNullOrEmpty(protocolId)) return protocolId;
            string id;
            return ProtocolName != null && ProtocolIds.TryGetValue(ProtocolName, out id) ? id : ProtocolName ?? string.Empty;
        }

        /// <summary>
        /// The connection settings: {IP address, TCP port, unit id} for Modbus TCP, {address (byte), baud rate} for
        /// Modbus serial; empty when the run gives none.
        /// </summary>
        public object[] GetUserConnectionInfoAsObjects()
        {
            XmlElement connection = Connection();
            if (connection == null) return new object[0];
            if (connection.HasAttribute("ipaddress"))
            {
                return new object[] { connection.GetAttribute("ipaddress"), Number(connection, "tcpport"), Number(connection, "unitid") };
            }
            return new object[] { (byte)Number(connection, "address"), Number(connection, "baudrate") };
        }

        /// <summary>Takes new settings (&lt;MBAddress protocolId … /&gt;); false when they name no protocol.</summary>
        public bool SetUserConnectionInfo(string connectionInfo)
        {
            XmlElement connection = Parse(connectionInfo);
            if (Drive == null || connection == null || !connection.HasAttribute("protocolId")) return false;
            Drive.ConnectionInfo = connectionInfo;
            Drive.Trace("connection settings: " + connection.OuterXml);
            return true;
        }

        private XmlElement Connection()
        {
            return Parse(Drive?.ConnectionInfo);
        }

        private static XmlElement Parse(string connectionInfo)
        {
            if (string.IsNullOrEmpty(connectionInfo)) return null;
            var document = new XmlDocument { XmlResolver = null };
            try
            {
                document.LoadXml(connectionInfo);
            }
            catch (XmlException)
            {
                return null;
            }
            return document.DocumentElement;
        }

        private static int Number(XmlElement connection, string name)
        {
            int value;
            return int.TryParse(connection.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
