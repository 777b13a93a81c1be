// Stand-in for the file transfer layer: the arguments of a file upload or download request to the drive.
namespace FMP.FileTransfert
{
    /// <summary>One file transfer: the drive path, "r" or "w", the bytes to send and the progress.</summary>
    public partial class FileTransferArgs
    {
        public string FilePath { get; set; }

        public string FileOpenMode { get; set; }

        public bool OperationAborted { get; set; }

        public byte[] DataToTransfer { get; set; }

        public uint NumberOfByteTransferred { get; set; }
    }
}
