/*
 * Gives each field's size and offset in a byte layout; each offset adds the previous field's size,
 * giving 0, 1 and 3.
 */
namespace CfgCommonNotFactVar
{
    public enum CfgCommonNotFactVarBytePosition
    {
        BFR = 0,
        STMO = CfgCommonNotFactVarBytePosition.BFR + (int)CfgCommonNotFactVarByteSize.BFR,
        DRT = CfgCommonNotFactVarBytePosition.STMO + (int)CfgCommonNotFactVarByteSize.STMO
    }
    public enum CfgCommonNotFactVarByteSize
    {
        BFR = 0x01,         //0
        STMO = 0x02,        //1
        DRT = 0x01          //2
    }
}
