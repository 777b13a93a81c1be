using System.Collections.Generic;

namespace EtherNet
{
    /// <summary>
    /// Where the sections lie in the 2992-byte Ethernet configuration file (AdvancedEtherNet). The code gives no
    /// numbers for them: after the FileHeader_DataSize-byte file header, the sections follow one another in the
    /// order that AdvancedEtherNet.Initialize lists them, each a 2-byte header (the length of its data) then its
    /// data; the sections that this layout's encoder does not list follow them, and the rest of the file is
    /// kept as it comes.
    /// </summary>
    public class EtherNetConfConstants
    {
        protected const ushort SectionHeaderSize = 2;

        private readonly Dictionary<string, ushort> headerIndexes = new Dictionary<string, ushort>();

        public EtherNetConfConstants()
            : this("SwitchControl", 32, "MasterIP", 20, "RSTP", 30, "StormProtection", 32, "EIPQos", 24, "DNS", 82,
                   "SNTP", 32, "IPAM", 66, "InternetProtocol", 182, "DeviceName", 64, "FDR", 132, "SNMP", 326,
                   "HoldupTime", 2, "IPWhiteList", 422, "Assem100101", 32, "IoScanParam", 130, "Security", 20,
                   "Assem106107", 32,
                   "DeviceControl", 32, "TCPUDP", 32, "LLDP", 24, "ProtocolOption", 2)
        {
        }

        /// <summary>Lays out the sections given as (name, size of data) pairs, in that order.</summary>
        protected EtherNetConfConstants(params object[] sectionsInOrder)
        {
            int index = FileHeader_DataSize;
            for (int pair = 0; pair + 1 < sectionsInOrder.Length; pair += 2)
            {
                headerIndexes[(string)sectionsInOrder[pair]] = (ushort)index;
                index += SectionHeaderSize + (int)sectionsInOrder[pair + 1];
            }
        }

        /// <summary>The file header: CRC-32 (4 bytes), file length (2) and board type (2).</summary>
        public ushort FileHeader_DataSize { get { return 8; } }

        public ushort MasterIP_Advanced_HeaderIndex { get { return HeaderIndexOf("MasterIP"); } }
        public ushort MasterIP_Advanced_DataIndex { get { return DataIndexOf("MasterIP"); } }
        public ushort RSTP_Advanced_HeaderIndex { get { return HeaderIndexOf("RSTP"); } }
        public ushort RSTP_Advanced_DataIndex { get { return DataIndexOf("RSTP"); } }
        public ushort EIPQos_Advanced_HeaderIndex { get { return HeaderIndexOf("EIPQos"); } }
        public ushort EIPQos_Advanced_DataIndex { get { return DataIndexOf("EIPQos"); } }
        public ushort DNS_Advanced_HeaderIndex { get { return HeaderIndexOf("DNS"); } }
        public ushort DNS_Advanced_DataIndex { get { return DataIndexOf("DNS"); } }
        public ushort IPAM_Advanced_HeaderIndex { get { return HeaderIndexOf("IPAM"); } }
        public ushort IPAM_Advanced_DataIndex { get { return DataIndexOf("IPAM"); } }
        public ushort InternetProtocol_Advanced_HeaderIndex { get { return HeaderIndexOf("InternetProtocol"); } }
        public ushort InternetProtocol_Advanced_DataIndex { get { return DataIndexOf("InternetProtocol"); } }
        public ushort DeviceName_Advanced_HeaderIndex { get { return HeaderIndexOf("DeviceName"); } }
        public ushort DeviceName_Advanced_DataIndex { get { return DataIndexOf("DeviceName"); } }
        public ushort FDR_Advanced_HeaderIndex { get { return HeaderIndexOf("FDR"); } }
        public ushort FDR_Advanced_DataIndex { get { return DataIndexOf("FDR"); } }
        public ushort SNMP_Advanced_HeaderIndex { get { return HeaderIndexOf("SNMP"); } }
        public ushort SNMP_Advanced_DataIndex { get { return DataIndexOf("SNMP"); } }
        public ushort HoldupTime_Advanced_HeaderIndex { get { return HeaderIndexOf("HoldupTime"); } }
        public ushort HoldupTime_Advanced_DataIndex { get { return DataIndexOf("HoldupTime"); } }
        public ushort IPWhiteList_Advanced_HeaderIndex { get { return HeaderIndexOf("IPWhiteList"); } }
        public ushort IPWhiteList_Advanced_DataIndex { get { return DataIndexOf("IPWhiteList"); } }
        public ushort IoScanParam_Advanced_HeaderIndex { get { return HeaderIndexOf("IoScanParam"); } }
        public ushort IoScanParam_Advanced_DataIndex { get { return DataIndexOf("IoScanParam"); } }
        public ushort Security_Advanced_HeaderIndex { get { return HeaderIndexOf("Security"); } }
        public ushort Security_Advanced_DataIndex { get { return DataIndexOf("Security"); } }
        public ushort LLDP_Advanced_HeaderIndex { get { return HeaderIndexOf("LLDP"); } }
        public ushort LLDP_Advanced_DataIndex { get { return DataIndexOf("LLDP"); } }
        public ushort ProtocolOption_Advanced_HeaderIndex { get { return HeaderIndexOf("ProtocolOption"); } }
        public ushort ProtocolOption_Advanced_DataIndex { get { return DataIndexOf("ProtocolOption"); } }

        /// <summary>Where the header of the named section lies.</summary>
        public ushort HeaderIndexOf(string section)
        {
            return headerIndexes[section];
        }

        /// <summary>Where the data of the named section lies, after its header.</summary>
        public ushort DataIndexOf(string section)
        {
            return (ushort)(headerIndexes[section] + SectionHeaderSize);
        }
    }
}
