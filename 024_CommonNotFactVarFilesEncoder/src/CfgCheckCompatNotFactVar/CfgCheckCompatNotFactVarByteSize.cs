namespace CfgCheckCompatNotFactVar
{
    /// <summary>
    /// The enum describes the byte sizes of the compatibility check parameters
    /// </summary>
    public enum CfgCheckCompatNotFactVarByteSize
    {
        /// <summary>
        /// Device CO1G used 2 bytes.
        /// </summary>
        CO1G = 2,

        /// <summary>
        /// Device CO1C used 1 byte. 
        /// </summary>
        CO1C = 1,

        /// <summary>
        /// Device CO2G used 2 bytes
        /// </summary>
        CO2G = 2,

        /// <summary>
        /// Device CO2C used 1 byte
        /// </summary>
        CO2C = 1,

        /// <summary>
        /// Device CO3G used 2 byte
        /// </summary>
        CO3G = 2,

        /// <summary>
        /// Device CO3C used 1 byte
        /// </summary>
        CO3C = 1,
        
        /// <summary>
        /// With WCAL at offset 27 and size 1, the compatibility area ends at byte 28, after the
        /// common fields that end at byte 17.
        /// </summary>
        WCAL = 1
        
    }
}
