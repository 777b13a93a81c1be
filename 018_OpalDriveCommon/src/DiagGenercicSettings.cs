/*
 * String key constants for network diagnostics: IP settings, MAC address and received and
 * transmitted Ethernet frame counts, all written in lower case.
 */
namespace OpalDriveCommon
{
    public class DiagGenercicSettings 
    {
        public const string Ipaddress = "ipaddress";
        public const string Subnetmask = "subnetmask";
        public const string Gateway = "gateway";
        public const string Macaddress = "macaddress";
        public const string EthernetFramesRxOk = "ethernetframesrxok";
        public const string EthernetFramesTxOk = "ethernetframestxok";
    }
}
