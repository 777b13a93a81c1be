namespace EthetNet
{
    /// <summary>
    /// Where the sections lie in the 3046-byte Ethernet configuration file of the second generation
    /// (AdvancedEtherNetV2 and OptionEthernetEncoder): laid out as EtherNetConfConstants says, in the order of
    /// OptionEthernetEncoder.Initialize, whose list holds AdvancedEtherNetV2's; the FDR slot is the one of
    /// AdvancedFDRV2.
    /// </summary>
    public class EtherNetConfConstantsV2 : global::EtherNet.EtherNetConfConstants
    {
        public EtherNetConfConstantsV2()
            : base("SwitchControl", 32, "MasterIP", 20, "RSTP", 30, "StormProtection", 32, "DNS", 82, "SNTP", 32,
                   "IPAM", 66, "InternetProtocol", 182, "DeviceControl", 32, "DeviceName", 64, "TCPUDP", 32,
                   "FDR", 132, "SNMP", 326, "HoldupTime", 2, "Assem100101", 32, "IoScanParam", 130, "LLDP", 24,
                   "Assem106107", 32,
                   "EIPQos", 24, "IPWhiteList", 422, "Security", 20, "ProtocolOption", 2)
        {
        }
    }
}
