// Stand-in for the DTM kernel: the data path of a device module.
namespace ArchitectureLayer.Architecture
{
    public partial interface IKernel
    {
        string GetFullAbsoluteDataPath(IArchitectureElement owner, string relativePath);
    }

    public partial class Kernel
    {
        /// <summary>A file of the owner's module data; here every device module keeps its data in the one data folder.</summary>
        public string GetFullAbsoluteDataPath(IArchitectureElement owner, string relativePath)
        {
            return GetFullAbsoluteDataPath(relativePath);
        }
    }
}
