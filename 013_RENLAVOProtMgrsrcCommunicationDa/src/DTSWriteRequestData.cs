/*
 * Holds one write request in plain public fields: a 16-bit address, its parameter type, and raw
 * value bytes.
 */
using System;

namespace RENLAVO.ProtMgr.CommunicationData.DTS
{
    public class DTSWriteRequestData
    {
        public ushort ADLAddress;
        public ADLType ParamType;
        public Byte[] Value;
    }
    public enum ADLType : int
    {
        List08 = 0,
        Num16 = 1,
        Num32 = 2,
        Register16 = 3,
        List16 = 4,
    }
}
