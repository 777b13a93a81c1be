namespace CommonDtmShared
{
    /// <summary>
    /// Common PARAMETERS
    /// </summary>
    public class DiagModbusTcpCommon
    {
        /// <summary>
        /// //IPaddress
        /// </summary>
        public const string Ipaddress = "ipaddress";

        /// <summary>
        /// //Subnet mask
        /// </summary>
        public const string Subnetmask = "subnetmask";

        /// <summary>
        /// Gateway
        /// </summary>
        public const string Gateway = "gateway";

        /// <summary>
        /// Mac address
        /// </summary>
        public const string Macaddress = "macaddress";

        /// <summary>
        /// Number of frames received
        /// </summary>
        public const string EtherRecOk = "etherRecOk";

        /// <summary>
        /// Number of frames transmitted
        /// </summary>
        public const string EtherTransOk = "etherTransOk";

        /// <summary>
        /// Modbus Tcp open client connection
        /// </summary>
        public const string OpenClientCon = "MbOpenClientCon";

        /// <summary>
        /// Modbus Tcp messages sent with error
        /// </summary>
        public const string MbErrMsgSent = "MbErrMsgSent";

        /// <summary>
        /// Modbus tcp message sent counter
        /// </summary>
        public const string MbMsgSent = "MbMsgSent";

        /// <summary>
        /// Modbus tcp message received counter
        /// </summary>
        public const string MbMsgReceived = "MbMsgReceived";

        /// <summary>
        /// Modbus Tcp failure rate counter
        /// </summary>
        public const string MbFailureRate = "MbFailureRate";
    }
}
