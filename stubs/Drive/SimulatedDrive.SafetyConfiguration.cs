// Stand-in for the drive: the safety module receiving its configuration file.
using System;
using System.Globalization;

namespace Drive
{
    public partial class SimulatedDrive
    {
        /// <summary>Where the safety module takes its configuration.</summary>
        public const string SafetyConfigurationFile = "Proc:/Mod/Conf/C/SFTY/SftyConfig.cfg";

        /// <summary>A download of the safety configuration file reaches the safety module once the file is stored.</summary>
        private void RegisterSafetyConfigurationHandlers()
        {
            Func<object[], object[]> download = handlers["DownloadFile"];
            handlers["DownloadFile"] = arguments =>
            {
                object[] result = download(arguments);
                string path = FilePath(arguments);
                if (result != null && result.Length > 0 && true.Equals(result[0])
                    && string.Equals(path, SafetyConfigurationFile, StringComparison.OrdinalIgnoreCase))
                {
                    ReceiveSafetyConfiguration(Files[path]);
                }
                return result;
            };
        }

        /// <summary>
        /// An unlocked safety module takes the file: it waits for validation (status 3) with the file's CRC-32 (its last
        /// four bytes, high word CRC2, low word CRC1) as its check words; a locked one leaves its state as it is.
        /// </summary>
        private void ReceiveSafetyConfiguration(byte[] file)
        {
            if (SafetyLocked || file.Length < 4)
            {
                Trace("safety configuration refused: " + (SafetyLocked ? "module locked" : "no CRC"));
                return;
            }
            SafetyCrc2 = (ushort)((file[file.Length - 4] << 8) | file[file.Length - 3]);
            SafetyCrc1 = (ushort)((file[file.Length - 2] << 8) | file[file.Length - 1]);
            SafetyStatus = SafetyReceived;
            UpdateSafetyObject();
            Trace(string.Format(CultureInfo.InvariantCulture, "safety configuration received: crc1 0x{0:X4}, crc2 0x{1:X4}", SafetyCrc1, SafetyCrc2));
        }
    }
}
