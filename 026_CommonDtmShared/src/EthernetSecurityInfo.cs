/*
 * Serializable set of flags for FTP, HTTP and two ports, each with an Enable value plus a Modified
 * flag and a ModifiedCv flag. The class has no logic; callers set and read every property.
 */
using System;

namespace CommonDtmShared
{
    [Serializable]
    public class EthernetSecurityInfo
    {
        public bool EnableFTP { get; set; }
        public bool EnableHTTP { get; set; }
        public bool EnablePort1 { get; set; }
        public bool EnablePort2 { get; set; }
        public bool FTPModified { get; set; }
        public bool FTPModifiedCv { get; set; }
        public bool HTTPModified { get; set; }
        public bool HTTPModifiedCv { get; set; }
        public bool Port1Modified { get; set; }
        public bool Port1ModifiedCv { get; set; }
        public bool Port2Modified { get; set; }
        public bool Port2ModifiedCv { get; set; }
    }

}
