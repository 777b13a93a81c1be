namespace CommonNotFactVarFilesEncoder
{
    /// <summary>
    /// The enum describes the byte offsets of the parameters of the common not fact variable file
    /// </summary>
    public enum CommonNotFactVarFileInfoOffset
    {
        /// <summary>
        /// Member names must equal the parameter Ids, because both encoder loops look the offset up
        /// with Enum.Parse on param.Id.
        /// </summary>
        VGP = 0,
        VFD = 2,
        C1CT = 4,
        C1SV = 6,
        C1SB = 8,
        C1HV = 10,
        CTVU = 12,
        /// <summary>
        /// NCV and VCAL are one byte each, so PWVU starts at 16 rather than 18; moving a field
        /// means recomputing every later offset.
        /// </summary>
        NCV = 14,
        VCAL = 15,
        PWVU = 16
    }
}
