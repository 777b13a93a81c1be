using System;
using System.Linq;
using CommonDtmShared.Common;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Anything about Dns
    /// </summary>
    public class DnsInfo
    {
        /// <summary>
        /// Value names for the four octets of the preferred and alternate DNS server addresses.
        /// </summary>
        public class DnsipAddressCodes
        {
            public const string PreferredDnsServerIp1 = "PreferredDNSServerIP1";
            public const string PreferredDnsServerIp2 = "PreferredDNSServerIP2";
            public const string PreferredDnsServerIp3 = "PreferredDNSServerIP3";
            public const string PreferredDnsServerIp4 = "PreferredDNSServerIP4";

            public const string AlternateDnsServerIp1 = "AlternateDNSServerIP1";
            public const string AlternateDnsServerIp2 = "AlternateDNSServerIP2";
            public const string AlternateDnsServerIp3 = "AlternateDNSServerIP3";
            public const string AlternateDnsServerIp4 = "AlternateDNSServerIP4";
        }

        /// <summary>
        /// Class object to store dns infromation.
        /// </summary>
        [Serializable]
        public class DnsInfoObject
        {
            /// <summary>
            /// gets and sets that the mode is direct or old mode
            /// </summary>
            public bool IsDirectMode { get; set; }


            /// <summary>
            /// sets to true if there is modified value in UI
            /// </summary>
            public bool ModifiedValue { get; set; }

            /// <summary>
            /// sets to true if there is modified value in UI
            /// </summary>
            public bool ModifiedValueCv { get; set; }

            /// <summary>
            /// stores the UiControl name
            /// </summary>
            public string UiControl { get; set; }

            /// <summary>
            /// stores the UI value from the UI.
            /// </summary>
            public object UiValue { get; set; }
        }        

        /// <summary>
        /// The name "GetDnsInfo" maps to the service defined in device router/configurator.
        /// </summary>
        public const string GetDnsInfo = "GetDnsInfo";

        /// <summary>
        /// Preferred DNS Server
        /// </summary>
        public const string PreferredDnsServer = "PreferredDNSServer";

        /// <summary>
        /// Alternate DNS Server
        /// </summary>
        public const string AlternateDnsServer = "AlternateDNSServer";

        /// <summary>
        /// DNS Enabled
        /// </summary>
        public const string DnsEnabled = "DNSEnabled";
    }
}
