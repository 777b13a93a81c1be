using System;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Encapsulates SnmpInfo EventId's.
    /// </summary>
    public class SnmpInfo
    {
        /// <summary>
        /// Event ID to the get the Snmp params info such as FS value.
        /// </summary>
        public const string GetSnmpInfo = "GetSnmpInfo";

        /// <summary>
        /// Snmp manager one ip address
        /// </summary>
        public const String ManagerOneIPAddress = "SnmpManager1";

        /// <summary>
        /// Snmp manager two ip address
        /// </summary>
        public const String ManagerTwoIPAddress = "SnmpManager2";

        /// <summary>
        /// Snmp system name
        /// </summary>
        public const String SystemName = "SystemName";

        /// <summary>
        /// Snmp system location
        /// </summary>
        public const String SystemLocation = "SystemLocation";

        /// <summary>
        /// Snmp system contact
        /// </summary>
        public const String SystemContact = "SystemContact";

        /// <summary>
        /// Snmp community read name
        /// </summary>
        public const String GetCommunityName = "GetCommunityName";

        /// <summary>
        /// Snmp community write name
        /// </summary>
        public const String SetCommunityName = "SetCommunityName";

        /// <summary>
        /// Snmp community trap name
        /// </summary>
        public const String TrapCommunityName = "TrapCommunityName";

        /// <summary>
        /// Snmp cold start trap enable
        /// </summary>
        public const String ColdStartTrap = "ColdStartTrap";

        /// <summary>
        /// Snmp  link down trap enable
        /// </summary>
        public const String LinkDownTrap = "LinkDownTrap";

        /// <summary>
        /// Snmp link up trap enable
        /// </summary>
        public const String LinkUpTrap = "LinkUpTrap";

        /// <summary>
        /// Snmp authenticaion failure trap enable
        /// </summary>
        public const String AuthFailureTrap = "AuthenticationFailureTrap";

        /// <summary>
        /// Enable or disable for snmp trap enable parameter 
        /// </summary>
        public const String ControlTrapEnable = "ControlTrapEnable";

        /// <summary>
        /// Create a Snmp Info object contains information about the device and 
        /// the data shared to UI.
        /// </summary>
        [Serializable]
        public class SnmpInfoObject
        {
            /// <summary>
            /// Flags and target control with value for one SNMP UI field. The current-value and
            /// default changes are kept in separate flags.
            /// </summary>
            public bool isDirectMode;
            public bool modifiedValue;
            public bool modifiedCvValue;
            public string uiControl;
            public object uiValue;
        }
    }
}
