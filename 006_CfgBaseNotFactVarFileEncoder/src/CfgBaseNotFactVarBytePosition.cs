/*
 * Byte offsets of the encoded fields; CGTY starts at offset zero.
 */
namespace CfgBaseNotFactVarFileEncoder
{
    public enum CfgBaseNotFactVarBytePosition
    {
        CGTY = 0
    }
}
