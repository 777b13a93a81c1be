/*
 * Declares an encoder class that inherits all its behavior from its base class.
 */
using OpalFilesEncoders;

namespace FileCfgFBUserPrgPrmFileEncoder
{
    public class FileCfgFBUserPrgPrmFileEncoder : OpalFilesEncoders.OpalFilesEncoders
    {
        #region Constructors

        /// <summary>
        /// Implicitly calls the base parameterless constructor, which does any setup.
        /// </summary>
        public FileCfgFBUserPrgPrmFileEncoder()
        {
        }

        #endregion Constructors
    }
}
