namespace CommonDtmShared
{
    /// <summary>
    /// Common PARAMETERS
    /// </summary>
    public class DiagGenercicSettings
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
        public const string EthernetFramesRxOk = "ethernetframesrxok";

        /// <summary>
        /// Number of frames transmitted
        /// </summary>
        public const string EthernetFramesTxOk = "ethernetframestxok";
    }
}
