using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using CommonDtmShared.Ethernet;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Model;

namespace CommonDtmShared
{
    /// <summary>
    /// Prepares a configuration file of the project, as its encoder writes it from the device model, and gives
    /// the check values that ComputeDynamicSignature lays into its table: the MD5 of the whole file for an
    /// External file, else the drive's CRC-32 of each equal slice of the file, one 4-byte value per slice (8 slices for
    /// a Standard file, 2 for ConfComm, 1 for Common).
    /// </summary>
    public class PrepareFileUtility
    {
        private const string DeviceParametersModel = "DeviceParameters";
        private const string FileVersion = "V1";

        private readonly DeviceBrick deviceBrick;

        public PrepareFileUtility(DeviceBrick deviceBrick)
        {
            this.deviceBrick = deviceBrick;
        }

        /// <summary>
        /// The check values of one file; empty when the file cannot be prepared, or for the Ethernet (External)
        /// file when the device has no advanced Ethernet board.
        /// </summary>
        public List<byte[]> GetFileCrc(ComputeDynamicSignature.FileType fileType, string fileName, CommonEthernetInfo.AdvancedBoardType advancedBoardType)
        {
            var fileCrc = new List<byte[]>();
            if (fileType == ComputeDynamicSignature.FileType.External && advancedBoardType == CommonEthernetInfo.AdvancedBoardType.None)
            {
                return fileCrc;
            }

            byte[] fileContent = PrepareFile(fileName);
            if (fileContent == null || fileContent.Length == 0)
            {
                return fileCrc;
            }

            if (fileType == ComputeDynamicSignature.FileType.External)
            {
                using (MD5 md5 = MD5.Create())
                {
                    fileCrc.Add(md5.ComputeHash(fileContent));
                }
                return fileCrc;
            }

            int slices = fileType == ComputeDynamicSignature.FileType.Standard ? 8 : fileType == ComputeDynamicSignature.FileType.ConfComm ? 2 : 1;
            for (int slice = 0; slice < slices; slice++)
            {
                int start = fileContent.Length * slice / slices;
                int end = fileContent.Length * (slice + 1) / slices;
                byte[] part = new byte[end - start];
                Array.Copy(fileContent, start, part, 0, part.Length);
                fileCrc.Add(BitConverter.GetBytes(EtherNet.CRC32.CalculateCRC(part)));
            }
            return fileCrc;
        }

        /// <summary>
        /// The file as the project would send it to the drive, or null when the model has no such file.
        /// </summary>
        private byte[] PrepareFile(string fileName)
        {
            IModel deviceModel = deviceBrick?.ParametersManager?.GetModel(DeviceParametersModel);
            return deviceModel?.GetFileContent(fileName, FileVersion, string.Empty);
        }
    }
}
