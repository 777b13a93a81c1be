/*
 * Byte lengths of the encoded fields; CGTY takes a single byte.
 */
namespace CfgBaseNotFactVarFileEncoder
{
    public enum CfgBaseNotFactVarByteSize
    {
        CGTY = 1
    }
}
