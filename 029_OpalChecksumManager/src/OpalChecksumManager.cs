/*
 * Holds process-wide static lookup tables of hash keys grouped by file kind: lists of 32-byte
 * arrays for CHM and executable files, and string-keyed string maps for the online help and the
 * programming manual. The class has no methods, so callers read the tables and pick entries
 * themselves.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace OpalChecksumManager
{
    public class OpalChecksumManager
    {
        /// <summary>
        /// Get-only, so the list reference can't be replaced, but the list and its 28 arrays of 32
        /// bytes can still be changed by any caller.
        /// </summary>
        public static List<byte[]> PossibleCHMHashKeys { get; } = new List<byte[]>
        {
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] },
            { new byte[32] }};

        /// <summary>
        /// Unlike the CHM list this is a plain public field, so any code may reassign it; it holds
        /// one 32-byte array.
        /// </summary>
        public static List<byte[]> PossibleExeHashKeys = new List<byte[]>
        {
            { new byte[32] }};

        /// <summary>
        /// The initializer calls Add for each pair, so a repeated key would throw when the type is
        /// first initialized, and the indexer throws KeyNotFoundException for a key not listed.
        /// </summary>
        public static Dictionary<string, string> OnlineHelpHashKeys = new Dictionary<string, string>
        {
            { "1031", "{KEY_PLACEHOLDER}"},
            { "1033", "{KEY_PLACEHOLDER}"},
            { "1034", "{KEY_PLACEHOLDER}"},
            { "1036", "{KEY_PLACEHOLDER}"},
            { "1040", "{KEY_PLACEHOLDER}"},
            { "2052", "{KEY_PLACEHOLDER}"}
        };

        /// <summary>
        /// Same six keys as OnlineHelpHashKeys, but a separate mutable table, so changing one
        /// leaves the other untouched.
        /// </summary>
        public static Dictionary<string, string> ProgrammingManualHashKeys = new Dictionary<string, string>
        {
            { "1031", "{KEY_PLACEHOLDER}"},
            { "1033", "{KEY_PLACEHOLDER}"},
            { "1034", "{KEY_PLACEHOLDER}"},
            { "1036", "{KEY_PLACEHOLDER}"},
            { "1040", "{KEY_PLACEHOLDER}"},
            { "2052", "{KEY_PLACEHOLDER}"}
        };        
    }
}
