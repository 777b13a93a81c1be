/*
 * Gives each common not-fact-variable file parameter an index from 0 to 9, matching the encoder's
 * parameter order.
 */
namespace CommonNotFactVarFilesEncoder
{
    public enum ParamsOFCommonNotFactVarFile
    {
        VGP = 0,
        VFD = 1,
        C1CT = 2,
        C1SV = 3,
        C1SB = 4,
        C1HV = 5,
        CTVU = 6,
        NCV = 7,
        VCAL = 8,
        PWVU = 9
    }
}
