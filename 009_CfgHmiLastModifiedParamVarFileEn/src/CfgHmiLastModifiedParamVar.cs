namespace CfgHmiLastModifiedParamVar
{
    /// <summary>
    /// Byte positions of the fields in the HMI last-modified-parameters variable file: the whole data block is the
    /// list that the parameter HmiModifiedParams keeps (Base64); the encoder copies it from byte 0.
    /// </summary>
    public enum CfgHmiLastModifiedParamVarBytePosition
    {
        HmiModifiedParams = 0
    }

    /// <summary>
    /// Byte sizes of the fields in the variable file: the list fills the 32-byte data block.
    /// </summary>
    public enum CfgHmiLastModifiedParamVarByteSize
    {
        HmiModifiedParams = 32
    }
}
