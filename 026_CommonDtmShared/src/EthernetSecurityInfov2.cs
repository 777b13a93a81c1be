/*
 * Serializable flag set for ACL, HTTP, MbTcp, EIP, Snmp and DPWS, each with an Enable value and
 * Modified flags. It holds no logic, and callers set and read every property.
 */
using System;

namespace CommonDtmShared
{
    [Serializable]
    public class EthernetSecurityInfov2
    {
        /// <summary>
        /// ACL has no ModifiedCv flag, unlike the other services here.
        /// </summary>
        public bool EnableACL { get; set; }
        public bool ACLModified { get; set; }

        public bool EnableHTTP { get; set; }
        public bool HTTPModified { get; set; }
        public bool HTTPModifiedCv { get; set; }

        public bool EnableMbTcp { get; set; }
        public bool MbTcpModified { get; set; }
        public bool MbTcpModifiedCv { get; set; }

        /// <summary>
        /// EIP alone carries a second enable flag, EnableEIPCv, beside its Enable value.
        /// </summary>
        public bool EnableEIP { get; set; }
        public bool EnableEIPCv { get; set; }
        public bool EIPModified { get; set; }
        public bool EIPModifiedCv { get; set; }

        public bool EnableSnmp { get; set; }
        public bool SnmpModified { get; set; }
        public bool SnmpModifiedCv { get; set; }

        public bool EnableDPWS { get; set; }
        public bool DPWSModified { get; set; }
        public bool DPWSModifiedCv { get; set; }
    }

}
