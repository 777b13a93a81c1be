using ArchitectureLayer.Architecture;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Files;

namespace PrmFileEncoder
{
    /// <summary>
    /// Base of the project's file encoders. The parameters model creates one by its encoder name, hands it the
    /// kernel, then has it encode a file's content into bytes, check bytes, and decode bytes into the model.
    /// </summary>
    public abstract class FileEncoder : IFileEncoder
    {
        protected IKernel kernel;

        public void Attach(IKernel hostKernel)
        {
            kernel = hostKernel;
        }

        public virtual bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData)
        {
            return fileData != null;
        }

        public abstract byte[] EncodeContent(IFileContent fileToEncode, string confName, params object[] arguments);

        public virtual byte[] EncodeContent(IFileContent fileToEncode, string confName)
        {
            return EncodeContent(fileToEncode, confName, new object[0]);
        }

        public abstract void WriteInFile(IFileContent fileToEncode, byte[] fileData, string confName, string currentUsecase);

        /// <summary>What decoding the bytes would change; an encoder that cannot tell reports no change.</summary>
        public virtual TypeOfDatasetChange ValidateFileContent(IFileContent fileToEncode, byte[] fileData, string configName)
        {
            return TypeOfDatasetChange.None;
        }
    }
}
