/*
 * String key constants for Modbus TCP diagnostics, adding client connection, message count and
 * failure-rate keys to the network address keys.
 */
namespace OpalDriveCommon
{
    public class DiagModbusTcpCommon
    {
        public const string Ipaddress = "ipaddress";
        public const string Subnetmask = "subnetmask";
        public const string Gateway = "gateway";
        public const string Macaddress = "macaddress";
        /// <summary>
        /// Unlike the frame counter keys in DiagGenercicSettings, these values use mixed case and
        /// other wording, so the two sets do not match under exact comparison.
        /// </summary>
        public const string EtherRecOk = "etherRecOk";
        public const string EtherTransOk = "etherTransOk";
        public const string OpenClientCon = "MbOpenClientCon";
        public const string MbErrMsgSent = "MbErrMsgSent";
        public const string MbMsgSent = "MbMsgSent";
        public const string MbMsgReceived = "MbMsgReceived";
        public const string MbFailureRate = "MbFailureRate";
    }
}
