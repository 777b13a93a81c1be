// Stand-in for the frame's element paths: an attribute reached by its full element path.
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.Architecture
{
    public static class ElementPath
    {
        /// <summary>The attribute at "elementId|MDL#…|ATB#…", or null when the path leads to none.</summary>
        public static IAttribute GetAttribute(string path, IKernel kernel)
        {
            return kernel?.ElementsProvider.GetElement(path) as IAttribute;
        }
    }
}
