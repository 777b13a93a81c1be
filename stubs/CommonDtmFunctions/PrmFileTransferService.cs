// Stand-in for the common DTM functions' offline FDR transfer: the device's parameter file made by the drive's part and written for the FDR server.
using System.IO;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace CommonDtmFunctions.OfflineFdrTransfer
{
    /// <summary>
    /// The service "PrmFileTransferService" of a device: the derived service makes the file's body (PreparePrmFileBody),
    /// which is written to the path given as first argument. The result is {true} once written; {false} when there is no
    /// body (nothing is written).
    /// </summary>
    public abstract partial class PrmFileTransferService : SynchronousService
    {
        public const string serviceId = "PrmFileTransferService";

        protected readonly DeviceBrick _deviceBrick;

        protected PrmFileTransferService(IArchitectureElement serviceOwner)
            : base(serviceId, serviceOwner as IServiceOwner)
        {
            _deviceBrick = serviceOwner as DeviceBrick;
        }

        /// <summary>The file's bytes, or null when they cannot be made.</summary>
        protected abstract byte[] PreparePrmFileBody();

        protected override object[] DoExecute(params object[] arguments)
        {
            string path = arguments != null && arguments.Length > 0 ? arguments[0] as string : null;
            byte[] body = PreparePrmFileBody();
            if (body == null || string.IsNullOrEmpty(path))
            {
                return new object[] { false };
            }
            File.WriteAllBytes(path, body);
            return new object[] { true };
        }
    }
}
