
namespace CommonDtmShared.OptionModule
{
    /// <summary>
    /// Anything about profinet
    /// </summary>
    public class ProfinetInfo
    {
        /// <summary>
        ///  The name "GetProfinetObInfo" maps to the service defined in device router/configurator.
        /// </summary>
        public const string GetProfinetObInfo = "GetProfinetObInfo";

        /// <summary>
        /// Value name constant for IPCardAddress
        /// </summary>
        public const string IpCardAddress = "IPCardAddress";

        /// <summary>
        /// Value name constant for IPMaskAddress
        /// </summary>
        public const string IpMaskAddress = "IPMaskAddress";

        /// <summary>
        /// Value name constant for IPGateWayAddress
        /// </summary>
        public const string IpGateWayAddress = "IPGateWayAddress";

        /// <summary>
        /// Value name constant for IPCardAddress for Dhcp
        /// </summary>
        public const string IpCardAddressDhcp = "IPCardAddressDhcp";

        /// <summary>
        /// Value name constant for IPMaskAddress for Dhcp
        /// </summary>
        public const string IpMaskAddressDhcp = "IPMaskAddressDhcp";

        /// <summary>
        /// Value name constant for IPGateWayAddress for Dhcp
        /// </summary>
        public const string IpGateWayAddressDhcp = "IPGateWayAddressDhcp";

        /// <summary>
        /// value name constant for Mac address
        /// </summary>
        public const string MacAddress = "MACAddress";

        /// <summary>
        /// Device name identifier
        /// </summary>
        public const string DEVICE_NAME_ID = "PAN";

        /// <summary>
        /// The Option IPAT
        /// </summary>
        public const string IparTime = "IPAT";

        /// <summary>
        /// The Enable Web service
        /// </summary>
        public const string EnableWebService = "EWE";
        
        /// <summary>
        /// The Enable IparService
        /// </summary>
        public const string EnableIparService = "IPAV";

        /// <summary>
        /// The Enable AutoSave service
        /// </summary>
        public const string EnableAutoSaveService = "IPAS";
       
        /// <summary>
        /// The Enable LocalOrService Configuration
        /// </summary>
        public const string EnableLocalOrServiceConfig = "ICFG";

        /// <summary>
        /// The Enable IparFaultManagement
        /// </summary>
        public const string EnableIparFaultMngMent = "IPAF";

        /// <summary>
        /// the Ip mode
        /// </summary>
        public const string IpMode = "IPM";

        /// <summary>
        /// The iPar status
        /// </summary>
        public const string IparStatus = "IPAE";

        /// <summary>
        /// the Ipar error code
        /// </summary>
        public const string IparErrCode = "IPAD";

        /// <summary>
        /// the PPO profile
        /// </summary>
        public const string PpoProfile = "PRFL";

        /// <summary>
        /// The ethernet error code
        /// </summary>
        public const string EthernetErrCode = "ERR";

        /// <summary>
        /// the MAC address1
        /// </summary>
        public const string MacAddress1 = "MAC1";

        /// <summary>
        /// The MAC address2
        /// </summary>
        public const string MacAddress2 = "MAC2";

        /// <summary>
        /// The MAC address3
        /// </summary>
        public const string MacAddress3 = "MAC3";

        /// <summary>
        /// the MAC address identifier
        /// </summary>
        public const string MacAddressIdentifier = "MAC";

        /// <summary>
        /// The name "GetIpMode" maps to the service defined in device router/configurator.
        /// </summary>
        public const string GetIpMode = "GetIpMode";

        /// <summary>
        /// Parameter codes for the four octets of the card, mask and gateway addresses; the digit
        /// suffix gives the octet position, 1 to 4.
        /// </summary>
        public class ProfinetIPAddressCodes
        {
            /// <summary>
            /// The IP address1
            /// </summary>
            public const string IPCardAddressIdentifier = "IPC";

            /// <summary>
            /// IP address 1 parameter
            /// </summary>
            public const string IPCardAddress1 = "IPC1";

            /// <summary>
            /// IP address 2 parameter
            /// </summary>
            public const string IPCardAddress2 = "IPC2";

            /// <summary>
            /// IP address 3 parameter
            /// </summary>
            public const string IPCardAddress3 = "IPC3";

            /// <summary>
            /// IP address 4 parameter
            /// </summary>
            public const string IPCardAddress4 = "IPC4";

            /// <summary>
            /// IPM identifier
            /// </summary>
            public const string IPMaskAddressIdentifier = "IPM";

            /// <summary>
            /// IP mask address 1 parameter
            /// </summary>
            public const string IPMaskAddress1 = "IPM1";

            /// <summary>
            /// IP mask address 2
            /// </summary>
            public const string IPMaskAddress2 = "IPM2";

            /// <summary>
            /// IP mask address 3
            /// </summary>
            public const string IPMaskAddress3 = "IPM3";

            /// <summary>
            /// IP mask address 4
            /// </summary>
            public const string IPMaskAddress4 = "IPM4";

            /// <summary>
            /// IPG address identifier
            /// </summary>
            public const string IPGateWayAddressIdentifier = "IPG";

            /// <summary>
            /// IP gateway address 1 parameter
            /// </summary>
            public const string IPGateWayAddress1 = "IPG1";

            /// <summary>
            /// IPG address 2
            /// </summary>
            public const string IPGateWayAddress2 = "IPG2";

            /// <summary>
            /// IPG address 3
            /// </summary>
            public const string IPGateWayAddress3 = "IPG3";

            /// <summary>
            /// IPG address 4
            /// </summary>
            public const string IPGateWayAddress4 = "IPG4";

            /// <summary>
            /// IP address parameter identifier for Dhcp
            /// </summary>
            public const string IPCardAddressIdentifierDhcp = "IPA";

            /// <summary>
            /// IP address 1 parameter for Dhcp
            /// </summary>
            public const string IPCardAddress1Dhcp = "IPA1";

            /// <summary>
            /// IP address 2 parameter for Dhcp
            /// </summary>
            public const string IPCardAddress2Dhcp = "IPA2";

            /// <summary>
            /// IP address 3 parameter for Dhcp
            /// </summary>
            public const string IPCardAddress3Dhcp = "IPA3";

            /// <summary>
            /// IP address 4 parameter for Dhcp
            /// </summary>
            public const string IPCardAddress4Dhcp = "IPA4";

            /// <summary>
            /// IP mask address parameter identifier for Dhcp
            /// </summary>
            public const string IPMaskAddressIdentifierDhcp = "IPS";

            /// <summary>
            /// IP mask address 1 parameter for Dhcp
            /// </summary>
            public const string IPMaskAddress1Dhcp = "IPS1";

            /// <summary>
            /// IP mask address 2 parameter for Dhcp
            /// </summary>
            public const string IPMaskAddress2Dhcp = "IPS2";

            /// <summary>
            /// IP mask address 3 parameter for Dhcp
            /// </summary>
            public const string IPMaskAddress3Dhcp = "IPS3";

            /// <summary>
            /// IP mask address 4 parameter for Dhcp
            /// </summary>
            public const string IPMaskAddress4Dhcp = "IPS4";

            /// <summary>
            /// IP gateway address parameter identifier for Dhcp
            /// </summary>
            public const string IPGateWayAddressIdentifierDhcp = "IPT";

            /// <summary>
            /// IP gateway address 1 parameter for Dhcp
            /// </summary>
            public const string IPGateWayAddress1Dhcp = "IPT1";

            /// <summary>
            /// IP gateway address 2 parameter for Dhcp
            /// </summary>
            public const string IPGateWayAddress2Dhcp = "IPT2";

            /// <summary>
            /// IP gateway address 3 parameter for Dhcp
            /// </summary>
            public const string IPGateWayAddress3Dhcp = "IPT3";

            /// <summary>
            /// IP gateway address 4 parameter for Dhcp
            /// </summary>
            public const string IPGateWayAddress4Dhcp = "IPT4";
        }
    }
}
