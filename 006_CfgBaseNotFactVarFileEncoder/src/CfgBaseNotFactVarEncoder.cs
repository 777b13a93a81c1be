/*
 * Specializes the parameter-based file encoder with the CGTY position and size enums, and
 * overrides only the item count.
 */
namespace CfgBaseNotFactVarFileEncoder
{
    using System.Collections.Generic;

    using OpalVarFileEncoder;

    using ParametersManager.Valorizations.Files;

    public class CfgBaseNotFactVarEncoder : ParamBasedVarFilesEncoder<CfgBaseNotFactVarBytePosition, CfgBaseNotFactVarByteSize>
    {
        private const ushort NumberOfItemsInFile = 1;

        /// <summary>
        /// Ignores the element list, so an empty or null list still yields a count of one.
        /// </summary>
        protected override ushort GetNumberOfItemsInTheFile(IList<FileContentElement> fileContentElements)
        {
            return NumberOfItemsInFile;
        }
    }
}
