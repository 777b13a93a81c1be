using System;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Identifiers and data objects for the IP master editor, which handles up to three master
    /// addresses and an enable flag.
    /// </summary>
    public class IpMasterInfo
    {
        /// <summary>
        /// Enumeration of IP_Master
        /// </summary>
        public enum IpMasterEnum
        {
            /// <summary>
            /// Order matches the one, two and three constants below.
            /// </summary>
            IP_Master_1,
            IP_Master_2,
            IP_Master_3,
        };

        /// <summary>
        /// Event ID to update IP master one  address.
        /// </summary>
        public const string UPDATE_IP_MASTER_ONE_ADDRESS = "UpdateIpMasterOneAddress";
        /// <summary>
        /// Event ID to update IP master two address.
        /// </summary>
        public const string UPDATE_IP_MASTER_TWO_ADDRESS = "UpdateIpMasterTwoAddress";
        /// <summary>
        /// Event ID to update IP master three address.
        /// </summary>
        public const string UPDATE_IP_MASTER_THREE_ADDRESS = "UpdateIpMasterThreeAddress";

        /// <summary>
        /// Event ID to update IP master enable/diable state
        /// </summary>
        public const String UPDATE_IP_MASTER_ENABLE = "UpdateIpMasterEnable";

        /// <summary>
        /// Event information sent by the IpMaster editor.
        /// </summary>
        public class EventInfo
        {
            /// <summary>
            /// Event id when ip master one address field is changed.
            /// </summary>
            public const String IpMasterOneAddressChange = "IpMasterOneAddressChange";
            /// <summary>
            /// Event id when ip master two address field is changed.
            /// </summary>
            public const String IpMasterTwoAddressChange = "IpMasterTwoAddressChange";
            /// <summary>
            /// Event id when ip master three address field is changed.
            /// </summary>
            public const String IpMasterThreeAddressChange = "IpMasterThreeAddressChange";
            /// <summary>
            /// Event id when ip master enable/disable checkbox is changed.
            /// </summary>
            public const String IpMasterEnableChange = "IpMasterEnableChange";

            /// <summary>
            /// Block id for the event information
            /// </summary>
            private String panelId;

            
            /// <summary>
            /// Paramaterized constructor
            /// </summary>
            public EventInfo(String panelId)
            {
                // Kept to tell which panel raised the event.
                this.panelId = panelId;
            }
        }

        /// <summary>
        /// Contains constants for IpMaster IpAddress parameter name.
        /// </summary>
        public class IpMasterAddressParameterName
        {
            /// <summary>
            /// IP address parameter name for ip master 1 -first byte
            /// </summary>
            public const string MasterOneA = "Master1IPAddress1";
            /// <summary>
            /// IP address parameter name for ip master 1 -second byte
            /// </summary>
            public const string MasterOneB = "Master1IPAddress2";
            /// <summary>
            /// IP address parameter name for ip master 1 -third byte
            /// </summary>
            public const string MasterOneC = "Master1IPAddress3";
            /// <summary>
            /// IP address parameter name for ip master 1 -fourth byte
            /// </summary>
            public const string MasterOneD = "Master1IPAddress4";

            /// <summary>
            /// IP address parameter name for ip master 2 -first byte
            /// </summary>
            public const string MasterTwoA = "Master2IPAddress1";
            /// <summary>
            /// IP address parameter name for ip master 2 -second byte
            /// </summary>
            public const string MasterTwoB = "Master2IPAddress2";
            /// <summary>
            /// IP address parameter name for ip master 2 -third byte
            /// </summary>
            public const string MasterTwoC = "Master2IPAddress3";
            /// <summary>
            /// IP address parameter name for ip master 2 -fourth byte
            /// </summary>
            public const string MasterTwoD = "Master2IPAddress4";

            /// <summary>
            /// IP address parameter name for ip master 3 -first byte
            /// </summary>
            public const string MasterThreeA = "Master3IPAddress1";
            /// <summary>
            /// IP address parameter name for ip master 3 -second byte
            /// </summary>
            public const string MasterThreeB = "Master3IPAddress2";
            /// <summary>
            /// IP address parameter name for ip master 3 -third byte
            /// </summary>
            public const string MasterThreeC = "Master3IPAddress3";
            /// <summary>
            /// IP address parameter name for ip master 3 -fourth byte
            /// </summary>
            public const string MasterThreeD = "Master3IPAddress4";
        }

        /// <summary>
        /// Encapsulates Ip master settings information and the value of data shared to UI 
        /// </summary>
        [Serializable]
        public class IpMasterSettingsData
        {
            /// <summary>
            /// Same flags as in EthernetSettingsData, but with the current-value and default
            /// changes kept apart.
            /// </summary>
            public bool isDirectMode;
            public bool modifiedValueCv;
            public bool modifiedValueFs;
            public string uiControl;
            public object uiValue;
        }

        /// <summary>
        /// Event ID to get the Ip master one address
        /// </summary>
        public const string IpMasterOneAddress = "IpMasterOneAddress";

        /// <summary>
        /// Event ID to get the Ip master two address
        /// </summary>
        public const string IpMasterTwoAddress = "IpMasterTwoAddress";

        /// <summary>
        /// Event ID to get the Ip master three address
        /// </summary>
        public const string IpMasterThreeAddress = "IpMasterThreeAddress";

        /// <summary>
        /// Event ID to get the Ip master enable or disable
        /// </summary>
        public const string IpMasterEnable = "IPMasterEnable";
    }
}
