
namespace CommonDtmShared.OptionModule
{
    /// <summary>
    /// Anything about sercos
    /// </summary>
    public class SercosInfo
    {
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
        /// the Sercos address
        /// </summary>
        public const string SercosAddress = "S3AD";
        
        /// <summary>
        /// Device name identifier
        /// </summary>
        public const string DEVICE_NAME_ID = "PAN";

        /// <summary>
        /// the Ip mode
        /// </summary>
        public const string IpMode = "IPM";

        /// <summary>
        /// The name "GetIpMode" maps to the service defined in device router/configurator.
        /// </summary>
        public const string GetIpMode = "GetIpMode";

        /// <summary>
        ///  The name "GetSercosObInfo" maps to the service defined in device router/configurator.
        /// </summary>
        public const string GetSercosObInfo = "GetSercosObInfo";

        /// <summary>
        /// Same layout as the Profinet codes but with its own prefixes, so the two sets must not be
        /// mixed between card types.
        /// </summary>
        public class SercosIPAddressCodes
        {
            /// <summary>
            /// IP address identifier
            /// </summary>
            public const string IPCardAddressIdentifier = "IC0";

            /// <summary>
            /// IP address 1 parameter
            /// </summary>
            public const string IPCardAddress1 = "IC01";

            /// <summary>
            /// IP address 2 parameter
            /// </summary>
            public const string IPCardAddress2 = "IC02";

            /// <summary>
            /// IP address 3 parameter
            /// </summary>
            public const string IPCardAddress3 = "IC03";

            /// <summary>
            /// IP address 4 parameter
            /// </summary>
            public const string IPCardAddress4 = "IC04";

            /// <summary>
            /// IPM identifier
            /// </summary>
            public const string IPMaskAddressIdentifier = "IM0";

            /// <summary>
            /// IP mask address 1 parameter
            /// </summary>
            public const string IPMaskAddress1 = "IM01";

            /// <summary>
            /// IP mask address 2
            /// </summary>
            public const string IPMaskAddress2 = "IM02";

            /// <summary>
            /// IP mask address 3
            /// </summary>
            public const string IPMaskAddress3 = "IM03";

            /// <summary>
            /// IP mask address 4
            /// </summary>
            public const string IPMaskAddress4 = "IM04";

            /// <summary>
            /// IPG address identifier
            /// </summary>
            public const string IPGateWayAddressIdentifier = "IG0";

            /// <summary>
            /// IP gateway address 1 parameter
            /// </summary>
            public const string IPGateWayAddress1 = "IG01";

            /// <summary>
            /// IPG address 2
            /// </summary>
            public const string IPGateWayAddress2 = "IG02";

            /// <summary>
            /// IPG address 3
            /// </summary>
            public const string IPGateWayAddress3 = "IG03";

            /// <summary>
            /// IPG address 4
            /// </summary>
            public const string IPGateWayAddress4 = "IG04";
        }
    }
}
