namespace CommonNotFactVarFilesEncoder
{
    /// <summary>
    /// The enum describes the byte sizes of the parameters of the common not fact variable file
    /// </summary>
    public enum CommonNotFactVarFileInfoSize
    {
        /// <summary>
        /// Each size must match the gap to the next offset in CommonNotFactVarFileInfoOffset, so
        /// the ten fields fill bytes 0 to 17 with no overlap.
        /// </summary>
        VGP = 2,
        VFD = 2,
        C1CT = 2,
        C1SV = 2,
        C1SB = 2,
        C1HV = 2,
        CTVU = 2,
        NCV = 1,
        VCAL = 1,
        PWVU = 2
    }
}
