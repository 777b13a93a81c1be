using FMP.FileTransfert;
using RENLAVO.ProtMgr.Architecture;

namespace CommonDtmShared
{
    /// <summary>
    /// Uploads a file of the drive ("User:/Drive/Conf/ConfPackage.cfg", "Proc:/Mod/Conf/…") through a protocols manager.
    /// </summary>
    public class UploadFileUtility
    {
        private const string UploadFileService = "UploadFile";

        private readonly IProtocolsManagerPort protocolsManager;

        public UploadFileUtility(IProtocolsManagerPort protocolsManager)
        {
            this.protocolsManager = protocolsManager;
        }

        /// <summary>The bytes of the file; null when the link is down or the drive does not give the file.</summary>
        public byte[] UploadConfPackageFile(string filePath)
        {
            if (protocolsManager == null || protocolsManager.IsInTimeout())
            {
                return null;
            }
            var transferArgs = new FileTransferArgs { FileOpenMode = "r", FilePath = filePath, OperationAborted = false };
            object[] results = protocolsManager.ExecuteCommunicationService(UploadFileService, new object[] { transferArgs });
            bool ok = false;
            if (results != null && results.Length > 1)
            {
                bool.TryParse(results[0]?.ToString(), out ok);
            }
            return ok ? results[1] as byte[] : null;
        }
    }
}
