/*
 * Builds a 16-byte MD5 fingerprint of a drive's configuration files, and reads or stores the
 * signature the drive itself reports. BuildFileSignature first fixes the file list, then
 * BuildSignatureSchema lays out a byte buffer whose header gives each file's ID, type and the
 * offset of its CRC slot; UpdateCRCData then fills each slot with CRC bytes from
 * PrepareFileUtility before the whole buffer is hashed. The file list, ID table, type table and
 * buffer length are virtual so a derived class can describe another drive, but all four must agree
 * on the same files and slot sizes. The static members read the drive's own signature through a
 * ReadObjects service call and write it into the DeviceConfigStatePrm parameter.
 */
using CommonDtmShared.Ethernet;
using CommonParameterTemplates;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices.DriveTransportTypes;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CommonDtmShared
{
    public class ComputeDynamicSignature
    {
        private PrepareFileUtility fileUtility;

        /// <summary>
        /// The numeric value of each member (Standard 0, Common 1, ConfComm 2, External 3) is
        /// written as the type byte in the buffer header, and the member picks the slot size: 32,
        /// 4, 8 or 16 bytes.
        /// </summary>
        public enum FileType
        {
            Standard, //32 bytes (16 CRC); [0]-Header A [8]-Header B [16]-Data A [24]-Data B
            Common,//4 bytes (2 CRC); [0]-Header A and B [2]-Data A and B
            ConfComm, //8 bytes (4 CRC); [0]-Header A and B [4]-Data A and B
            External // 16 bytes (4 CRC); [0]-File signature
        }

        /// <summary>
        /// Gets the current value of the AdvancedBoardType flag.
        /// </summary>
        /// <value>The advanced board type.</value>
        public CommonEthernetInfo.AdvancedBoardType AdvancedBoardType { get; private set; }

        // The 2 bytes file Index
        private byte[] fileIndex = new byte[2];
        // The 4 bytes signature
        private byte[] commonFileSignSize = new byte[4];
        // The 32 bytes signature
        private byte[] standardFileSignSize = new byte[32];
        // The 8 bytes signature
        private byte[] commonConfFileSignSize = new byte[8];
        // The 16 bytes signature
        private byte[] externalFileSignSize = new byte[16];
        // The entire signature bytes
        private byte[] dynamicSignatureByte = new byte[366];

        /// <summary>
        /// Scratch fields overwritten on every header entry; they carry no state between calls.
        /// </summary>
        private byte fileID;
        private byte fileType;
        private DeviceBrick deviceBrick;

        /// <summary>
        /// Both tables are recreated on each BuildSignatureSchema call, so repeated
        /// BuildFileSignature calls do not hit duplicate keys in Dictionary.Add.
        /// </summary>
        protected Dictionary<string, FileType> _driveFileTypeList;
        protected Dictionary<string, byte> _driveFileIdList;

        /// <summary>
        /// The order of this list fixes the order of header entries and CRC slots, and therefore
        /// the resulting hash.
        /// </summary>
        protected List<string> fileList;

        /// <summary>
        /// Object identifier passed to the ReadObjects service when asking the drive for its stored
        /// signature.
        /// </summary>
        private const ushort ConfigSignature = 2466;
        private const string ReadObjectsActionID = "ReadObjects";
        /// <summary>
        /// StatusIndex and ResultIndex are the positions of the success flag and the
        /// ReadObjectResult array in the service's result array.
        /// </summary>
        private const ushort StatusIndex = 0;
        private const ushort ResultIndex = 1;

        private const string DEVICE_STATE_MANAGEMENT_CONFIGURATION = "DeviceConfigStateManagement";

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="deviceBrick"></param>
        /// <param name="advancedBoardType"></param>
        public ComputeDynamicSignature(DeviceBrick deviceBrick, CommonEthernetInfo.AdvancedBoardType advancedBoardType)
        {
            this.deviceBrick = deviceBrick;
            AdvancedBoardType = advancedBoardType;
            // The file utility is bound to the same brick, so CRCs are read from the device this
            // instance was built for.
            this.fileUtility = new PrepareFileUtility(deviceBrick);
        }

        /// <summary>
        /// Total length of Dynamic Signature Bytes
        /// </summary>
        protected virtual ushort DynamicSignatureByteLength
        {
            get
            {
                // Must cover the header plus every slot: with the default 14 files the header
                // takes 14 × 4 + 2 = 58 bytes, and one Common (4), four ConfComm (32), eight
                // Standard (256) and one External (16) slot add 308, giving 366. A smaller value
                // makes UpdateCRCData write past the end of the buffer.
                return 366;
            }
        }

        /// <summary>
        /// Initilizes the file list to compute the signature.
        /// </summary>
        protected virtual void InitilizeFileList()
        {
            // Every name here needs an entry in both UpdateFileIdDetails and
            // UpdateFileTypeDetails, since the schema and the CRC pass look names up in those
            // tables.
            fileList = new List<string>
                {
                    "CfgBaseNotFactVar",
                    "CfgCommonNotFactVar",
                    "CfgCommonPrm",
                    "CfgConfigurationPrm",
                    "CfgMotorPrm",
                    "CfgMotorWithRglConfPrm",
                    "CfgConfWithRglMotorPrm",
                    "CfgProductCommPrm",
                    "CfgNetPrm",
                    "CfgParametersProtectionVar",
                    "CfgHmiParamUserMenuCustomVar",
                    "CfgHmiConfigurationsNameVar",
                    "CfgHmiPresenceTokenMenuVar",
                    "EthernetEmbV2"
                };
        }

        /// <summary>
        /// Updates the File id of every filename
        /// based on Drive
        /// </summary>
        protected virtual void UpdateFileIdDetails()
        {
            // Dictionary.Add throws on a repeated name, so an override must list each file once.
            _driveFileIdList.Add("CfgBaseNotFactVar", 1);
            _driveFileIdList.Add("CfgCommonNotFactVar", 2);
            _driveFileIdList.Add("CfgCommonPrm", 3);
            _driveFileIdList.Add("CfgConfigurationPrm", 4);
            _driveFileIdList.Add("CfgMotorPrm", 5);
            _driveFileIdList.Add("CfgMotorWithRglConfPrm", 6);
            _driveFileIdList.Add("CfgConfWithRglMotorPrm", 7);
            _driveFileIdList.Add("CfgProductCommPrm", 8);
            _driveFileIdList.Add("CfgNetPrm", 9);
            _driveFileIdList.Add("CfgParametersProtectionVar", 10);
            _driveFileIdList.Add("CfgHmiParamUserMenuCustomVar", 11);
            _driveFileIdList.Add("CfgHmiConfigurationsNameVar", 12);
            _driveFileIdList.Add("CfgHmiPresenceTokenMenuVar", 13);
            _driveFileIdList.Add("EthernetEmbV2", 15);
        }

        /// <summary>
        /// Updates the File type of every filename
        /// as per the Drive
        /// </summary>
        protected virtual void UpdateFileTypeDetails()
        {
            _driveFileTypeList.Add("CfgBaseNotFactVar", FileType.Common);
            _driveFileTypeList.Add("CfgCommonNotFactVar", FileType.ConfComm);
            _driveFileTypeList.Add("CfgCommonPrm", FileType.ConfComm);
            _driveFileTypeList.Add("CfgConfigurationPrm", FileType.Standard);
            _driveFileTypeList.Add("CfgMotorPrm", FileType.Standard);
            _driveFileTypeList.Add("CfgMotorWithRglConfPrm", FileType.Standard);
            _driveFileTypeList.Add("CfgConfWithRglMotorPrm", FileType.Standard);
            _driveFileTypeList.Add("CfgProductCommPrm", FileType.Standard);
            _driveFileTypeList.Add("CfgNetPrm", FileType.Standard);
            _driveFileTypeList.Add("CfgParametersProtectionVar", FileType.ConfComm);
            _driveFileTypeList.Add("CfgHmiParamUserMenuCustomVar", FileType.Standard);
            _driveFileTypeList.Add("CfgHmiConfigurationsNameVar", FileType.ConfComm);
            _driveFileTypeList.Add("CfgHmiPresenceTokenMenuVar", FileType.Standard);
            _driveFileTypeList.Add("EthernetEmbV2", FileType.External);
        }

        /// <summary>
        /// Builds an schema for the signature computation
        /// </summary>
        private void BuildSignatureSchema()
        {
            this._driveFileTypeList = new Dictionary<string, FileType>();
            this._driveFileIdList = new Dictionary<string, byte>();
            // The first CRC slot starts right after the header: a 2-byte start offset plus 4 bytes
            // per file, e.g. 14 files give 58.
            int fileIndexStart = (fileList.Count * 4) + 2;
            byte[] fileStartValue = BitConverter.GetBytes((fileList.Count * 4) + 2);
            this.UpdateFileIdDetails();
            this.UpdateFileTypeDetails();
            dynamicSignatureByte = new byte[DynamicSignatureByteLength];
            // Bytes are written in reverse of BitConverter's order, so on a little-endian host the
            // high byte comes first; 58 is stored as 0x00, 0x3A.
            dynamicSignatureByte[0] = fileStartValue[1];
            dynamicSignatureByte[1] = fileStartValue[0];
            int fileIndexValue = fileIndexStart;
            int i = 2;
            foreach (string fileName in fileList)
            {
                // A name missing from either table is not an error: TryGetValue leaves ID 0 and
                // type Standard, so the file still gets a 32-byte slot.
                _driveFileIdList.TryGetValue(fileName, out fileID);
                FileType fileTypeVal;
                _driveFileTypeList.TryGetValue(fileName, out fileTypeVal);
                fileType = Convert.ToByte(fileTypeVal);
                fileIndex = BitConverter.GetBytes(fileIndexValue);
                // Each header entry is four bytes: ID, type byte, then the slot offset high byte
                // first. For the first default file this is 1, 1, 0x00, 0x3A, and the next offset
                // becomes 62.
                dynamicSignatureByte[i] = fileID;
                dynamicSignatureByte[i + 1] = fileType;
                dynamicSignatureByte[i + 2] = fileIndex[1];
                dynamicSignatureByte[i + 3] = fileIndex[0];
                i = i + 4;
                // Must advance by the same sizes as the switch in BuildFileSignature, or header
                // offsets and written CRC positions drift apart.
                switch (fileTypeVal)
                {
                    case FileType.Standard:
                        fileIndexValue = fileIndexValue + 32;
                        break;
                    case FileType.Common:
                        fileIndexValue = fileIndexValue + 4;
                        break;
                    case FileType.ConfComm:
                        fileIndexValue = fileIndexValue + 8;
                        break;
                    case FileType.External:
                        fileIndexValue = fileIndexValue + 16;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the signature using the crc values received from
        /// Drive
        /// </summary>
        /// <returns>The File signature</returns>
        public byte[] BuildFileSignature()
        {
            // File list first, since the schema sizes its header from fileList.Count; schema next,
            // since it allocates the buffer that the CRC pass fills.
            this.InitilizeFileList();
            this.BuildSignatureSchema();
            DriveFunctionsUtility functionsUtility = new DriveFunctionsUtility();
            // Runs before any CRC is read.
            functionsUtility.UpdateDeviceConfigCounters(deviceBrick);
            // Recomputes the same start offset as BuildSignatureSchema so each CRC lands in the
            // slot its header entry points to.
            int fileIndexValue = (fileList.Count * 4) + 2;
            foreach (string file in fileList)
            {
                FileType fileTypeVal;
                _driveFileTypeList.TryGetValue(file, out fileTypeVal);
                switch (fileTypeVal)
                {
                    case FileType.Standard:
                        UpdateCRCData(fileTypeVal, file, fileIndexValue);
                        fileIndexValue = fileIndexValue + 32;
                        break;
                    case FileType.Common:
                        UpdateCRCData(fileTypeVal, file, fileIndexValue);
                        fileIndexValue = fileIndexValue + 4;
                        break;
                    case FileType.ConfComm:
                        UpdateCRCData(fileTypeVal, file, fileIndexValue);
                        fileIndexValue = fileIndexValue + 8;
                        break;
                    case FileType.External:
                        UpdateCRCData(fileTypeVal, file, fileIndexValue);
                        fileIndexValue = fileIndexValue + 16;
                        break;
                }
            }
            byte[] fileSignature;
            // The hash covers the whole buffer, header included, so file order, IDs, types and any
            // unfilled zero bytes all affect the 16-byte result.
            using (MD5 md5Compute = MD5.Create())
            {
                fileSignature = md5Compute.ComputeHash(dynamicSignatureByte);
            }
            return fileSignature;
        }

        /// <summary>
        /// Updates the values of CRC data for the given file.
        /// </summary>
        /// <param name="fileTypeValue">The file type value.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="size">The size.</param>
        private void UpdateCRCData(FileType fileTypeValue, string fileName, int size)
        {
            // The size parameter carries the start offset of this file's slot, not a length.
            int fileCrcIndex = size;
            // Returns a list of CRC byte arrays for this file; how it gets them depends on the
            // type and board.
            List<byte[]> fileCrc = this.fileUtility.GetFileCrc(fileTypeValue, fileName, this.AdvancedBoardType);
            // An External slot takes the first 16 bytes of the first list entry only; an empty
            // list leaves the slot as zeros.
            if (fileTypeValue == FileType.External)
            {
                foreach (byte[] crcData in fileCrc)
                {
                    dynamicSignatureByte[fileCrcIndex] = crcData[0];
                    dynamicSignatureByte[fileCrcIndex + 1] = crcData[1];
                    dynamicSignatureByte[fileCrcIndex + 2] = crcData[2];
                    dynamicSignatureByte[fileCrcIndex + 3] = crcData[3];
                    dynamicSignatureByte[fileCrcIndex + 4] = crcData[4];
                    dynamicSignatureByte[fileCrcIndex + 5] = crcData[5];
                    dynamicSignatureByte[fileCrcIndex + 6] = crcData[6];
                    dynamicSignatureByte[fileCrcIndex + 7] = crcData[7];
                    dynamicSignatureByte[fileCrcIndex + 8] = crcData[8];
                    dynamicSignatureByte[fileCrcIndex + 9] = crcData[9];
                    dynamicSignatureByte[fileCrcIndex + 10] = crcData[10];
                    dynamicSignatureByte[fileCrcIndex + 11] = crcData[11];
                    dynamicSignatureByte[fileCrcIndex + 12] = crcData[12];
                    dynamicSignatureByte[fileCrcIndex + 13] = crcData[13];
                    dynamicSignatureByte[fileCrcIndex + 14] = crcData[14];
                    dynamicSignatureByte[fileCrcIndex + 15] = crcData[15];
                    return;
                }
            }
            else
            {
                // Other types take the first four bytes of each entry in turn, so a Standard slot
                // holds eight entries, a ConfComm slot two and a Common slot one.
                foreach (byte[] crcData in fileCrc)
                {
                    dynamicSignatureByte[fileCrcIndex] = crcData[0];
                    dynamicSignatureByte[fileCrcIndex + 1] = crcData[1];
                    dynamicSignatureByte[fileCrcIndex + 2] = crcData[2];
                    dynamicSignatureByte[fileCrcIndex + 3] = crcData[3];
                    fileCrcIndex = fileCrcIndex + 4;
                }
            }
        }

        /// <summary>
        /// Update the dynamic signature of device state from stored files.
        /// </summary>
        public static void UpdateDtmSignature(DeviceBrick brick)
        {
            // A null brick leaves everything unchanged.
            if(brick != null)
            {
                // An empty string comes back when the drive could not be read, and that empty
                // value is still stored below.
                string signature = ComputeDynamicSignature.GetSignatureFromDrive(brick);
                DeviceConfigStateParameters configStateSign = brick.ParametersManager.GetModel("DeviceParameters").GetConfiguration(DEVICE_STATE_MANAGEMENT_CONFIGURATION).GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;

                // If the parameter is not a DeviceConfigStateParameters the signature is dropped.
                if (configStateSign != null)
                {
                    configStateSign.SetAttributeValue("DynamicSignature", signature, true);
                }
            }
        }
        /// <summary>
        /// Get signature from drive
        /// </summary>
        /// <returns>signature value</returns>
        public static string GetSignatureFromDrive(IDeviceBrick deviceBrick)
        {
            // Stays empty unless every check below passes.
            string signature = string.Empty;
            object[] resultArray = null;
            object[] objArray = new object[] { ConfigSignature };
            // The drive is only queried when a protocols manager exists and is not in timeout;
            // otherwise resultArray stays null.
            if ((deviceBrick.ProtocolsManager != null) && (!deviceBrick.ProtocolsManager.IsInTimeout()))
            {
                resultArray = deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, objArray);
            }
            // Needs a true status flag at index 0 and a second element holding the results.
            if ((resultArray != null) && (Convert.ToBoolean(resultArray[StatusIndex]) == true) && (resultArray.Length > 1))
            {
                ReadObjectResult[] objects = resultArray[ResultIndex] as ReadObjectResult[];
                if (objects != null)
                {
                    // Only the first object's bytes are used, formatted as hyphen-separated hex
                    // pairs, e.g. bytes 0x1A, 0x2B become "1A-2B".
                    signature = BitConverter.ToString(objects[0].value);
                }
            }

            return signature;
        }
    }
}
