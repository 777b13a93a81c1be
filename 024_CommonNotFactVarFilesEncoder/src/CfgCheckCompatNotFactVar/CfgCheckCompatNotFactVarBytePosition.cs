namespace CfgCheckCompatNotFactVar
{
    /// <summary>
    /// The enum describes the byte offsets of the compatibility check parameters
    /// </summary>
    public enum CfgCheckCompatNotFactVarBytePosition
    {
        /// <summary>
        /// Device CO1G used.
        /// </summary>
        CO1G = 18,

        /// <summary>
        /// Device CO1C used.
        /// </summary>
        CO1C = 20,

        /// <summary>
        /// Device CO2G used.
        /// </summary>
        CO2G = 0x15,

        /// <summary>
        /// Device CO2C used.
        /// </summary>
        CO2C = 23,

        /// <summary>
        /// Device CO3G used
        /// </summary>
        CO3G = 24,

        /// <summary>
        /// Device CO3C used
        /// </summary>
        CO3C = 26,

        /// <summary>
        /// The member names here must match the names used by the generic base encoder for the
        /// compatibility-check fields.
        /// </summary>
        WCAL = 27,
        
    }
}
