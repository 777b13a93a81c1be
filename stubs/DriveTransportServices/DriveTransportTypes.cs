// Stand-in for the drive transport layer's request and result types.
namespace DriveTransportServices.DriveTransportTypes
{
    /// <summary>Outcome of one object read; the success names that callers use all mean the same.</summary>
    public enum eReadWriteObj
    {
        OK = 0,
        READOBJ_SUCCESS = 0,
        result_success = 0,
        Error = 1
    }

    /// <summary>Outcome of one parameter read or write; the success names that callers use all mean the same.</summary>
    public enum eReadWriteParam
    {
        OptionParamReadWriteOperationOk = 0,
        RW_SUCCESS = 0,
        Read_OK = 0,
        Read = 0,
        RW = 0,
        Error = 1
    }

    /// <summary>Data type of a parameter written to the drive.</summary>
    public enum eType
    {
        Signed32,
        sint16,
        bit,
        CANOPEN
    }

    public class ReadObjectResult
    {
        public byte[] value;
        public eReadWriteObj result;
        public int length;
    }

    public class ReadParamResult
    {
        public uint value;
        public eReadWriteParam result;
    }

    public class WriteParamArgs
    {
        public eType type;
        public uint value;
    }
}
