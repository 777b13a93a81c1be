// Stand-in for the drive transport library's definitions: the ids of the drive objects and the lengths of their parts.
namespace DriveTransportServices
{
    public static partial class TRA_GenericLibraryDefinition
    {
        /// <summary>Drive objects by id: the configuration status (counters, states) and the configuration signature.</summary>
        public enum DriveTransportObjID : ushort
        {
            FTP_SrvInfoWrk = 0x9A1,
            ENG_DSCgeneralState = 0x9A2
        }

        /// <summary>Lengths in bytes: the three 16-bit counters at the head of the configuration status.</summary>
        public enum LengthInfo
        {
            SERCOS_CAL_FILE_CNTSTATUS_1 = 6
        }
    }
}
