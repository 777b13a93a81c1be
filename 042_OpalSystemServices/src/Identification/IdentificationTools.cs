/*
 * Reads a drive's identification and compatibility data, either from the device through the
 * protocols manager or from the parameter model, and writes derived values back into the model.
 * Compatibility values travel as 16-bit words whose positions follow CompatibilityEnum.
 * getDeviceCompatDatas packs model attributes into bytes, and parseCompatData turns those bytes,
 * or raw device bytes, into a 32-word array. GetDriveTopologyInfo or GetProjectTopologyInfo
 * gathers topology data into a TopologyInfo, and UpdateDTMTopology writes it to the model and also
 * classifies embedded Ethernet or Sercos hardware. UpdateValueInModel works only after
 * getDeviceCompatDatas has cached the parameter-model brick.
 */
using ArchitectureLayer.Architecture;
using CommonParametersManager;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using DriveTransportServices;
using DriveTransportServices.DriveTransportTypes;
using OpalChecksumManager;
using OpalDtmKernelPanels.TopologyPanel;
using OpalParametersManager;
using ParametersManager.Valorizations.Attributes;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace OpalSystemServices.Identification
{
    /// <summary>
    /// Holds one device brick for its lifetime. Every drive read, model lookup and model write in
    /// the class goes through that brick or through the parameter-model brick resolved from its
    /// kernel.
    /// </summary>
    public class IdentificationTools
    {
        /// <summary>
        /// Compatibility enum list
        /// </summary>
        public enum CompatibilityEnum
        {
            /// <summary>
            /// Member order matters. Each member's ordinal is its index in the arrays from
            /// parseCompatData, which follow the path list order in getDeviceCompatDatas: PN0 is
            /// word 0, SM_Version is word 27, and SFMPWDA to SFMPWDC are words 28 to 30. Inserting
            /// or reordering members shifts every later index, including the fixed offset used by
            /// UpdatePasswordInModel.
            /// </summary>
            PN0,
            PN1,
            SPN,
            SFE1, 
            SFE2,
            SFE3,
            SFE4,
            VGP,
            VFDC ,
            C1CT,
            CTVU,
            NCV,
            VCAL,
            PWVU,
            PWT,
            O1CT,
            O1CG,
            O2CT,
            O2CG,
            CODA,
            CODB,
            CODC,
            OCCT,
            CRC1,
            CRC2,
            O3CT,
            O3CG,
            SM_Version,
            SFMPWDA,
            SFMPWDB,
            SFMPWDC
        }

        /// <summary>
        /// First address in the ReadEthernetIdenParam request. Its result becomes the Ethernet type
        /// word that UpdateDTMTopology compares.
        /// </summary>
        private const ushort IOSO_PARAMETER_ADD = 0x089F;

        // Constructor
        public IdentificationTools(IDeviceBrick deviceBrick)
        {
            // The brick is stored without a null check. Methods that dereference it directly, such
            // as GetDriveTopologyInfo and GetProjectTopologyInfo, throw NullReferenceException
            // when it is null, while the guarded methods silently do nothing.
            _deviceBrick = deviceBrick;
        }

        private IDeviceBrick _deviceBrick;


        #region public

        public ushort[] GetDeviceCompatibilityDatas()
        {
            // Reads from the parameter model, not from the drive; GetDriveCompatibilityDatas is
            // the device counterpart. As a side effect, this call resolves the parameter-model
            // brick that UpdateValueInModel needs.
            byte[] driveCompatData = getDeviceCompatDatas();
            return parseCompatData(driveCompatData);
        }

        public void UpdatePasswordInModel( ushort[] driveCompatData)
        {
            // These three names match word indexes 28 to 30, so loop index i reads word i + 28:
            // SFMPWDA takes driveCompatData[28] and SFMPWDC takes driveCompatData[30].
            CompatibilityEnum[] ListCompatPassword = new CompatibilityEnum[] { CompatibilityEnum.SFMPWDA, CompatibilityEnum.SFMPWDB, CompatibilityEnum.SFMPWDC };
            for (int compatLoop = 0; compatLoop < ListCompatPassword.Length; compatLoop++)
            {
                // Values are written under the safety password prefix instead of the RAM prefix,
                // for example MDL#DeviceParameters|CFG#SafetyPwdConf|PRM#SFMPWDA|ATB#Value. The
                // array must hold at least 31 words, and a null array throws.
                UpdateValueInModel(ListCompatPassword[compatLoop].ToString(), driveCompatData[compatLoop + 28], SLOTC_SFTY_PWD_CONF_PATH);
            }
        }

        public void UpdateSafetyModuleVersion(ushort[] driveCompatData)
        {
        }



        /// <summary>
        /// Takes a complete attribute path and writes through the device brick's own parameters
        /// manager. Nothing happens when the brick, its manager or the attribute is missing.
        /// </summary>
        public void UpdateValueInTopologyModel(string path, ushort value)
        {
            if (null != _deviceBrick && null != _deviceBrick.ParametersManager)
            {
                IAttribute attrib = _deviceBrick.ParametersManager.GetAttribute(path);
                if (null != attrib)
                {
                    attrib.ChangeFrom(this, value);
                }
            }
        }

        /// <summary>
        /// Builds the path as prefix + PRM#&lt;paramId&gt; + |ATB#Value, so with the default prefix
        /// VGP resolves to MDL#DeviceParameters|CFG#RAM|PRM#VGP|ATB#Value. The prefix must end with
        /// a separator. Writes go through the brick cached by getDeviceCompatDatas; until that
        /// method has run, the field is null and the call does nothing.
        /// </summary>
        public void UpdateValueInModel(string paramId, ushort value, string path = MDL_path)                                                        
        {
            if (null != _OpalParametersManagerBrick && null != _OpalParametersManagerBrick.parameterManagerPort)
            {
                string parameterID = string.Format("PRM#{0}", paramId);
                var attrib = _OpalParametersManagerBrick.parameterManagerPort.GetAttribute(path + parameterID + ATB_Value);
                if (null != attrib)
                {
                    attrib.ChangeFrom(this, value);
                }
            }
        }

        private byte[] getDeviceCompatDatas()
        {
            // Looks up the parameter-model brick by domain id plus the device module element id
            // and caches it for later UpdateValueInModel calls. A brick of another type yields
            // null.
            var opalParam = _deviceBrick.Kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(_deviceBrick.Kernel.DomainId + DeviceModuleElementId);
            _OpalParametersManagerBrick = opalParam as OpalParametersManagerBrick;
            
            // This list defines the word order of the result and must stay aligned with
            // CompatibilityEnum. It holds 27 RAM parameters, then the OB3 safety module version as
            // word 27, then the three safety passwords as words 28 to 30, for 31 paths in all.
            List<String> CompatbilityElementsPath = new List<string>(){
                 MDL_path + "PRM#PN0" + ATB_Value
                ,MDL_path + "PRM#PN1" + ATB_Value
                ,MDL_path + "PRM#SPN" + ATB_Value
                ,MDL_path + "PRM#SFE1" + ATB_Value
                ,MDL_path + "PRM#SFE2" + ATB_Value
                ,MDL_path + "PRM#SFE3" + ATB_Value
                ,MDL_path + "PRM#SFE4" + ATB_Value
                ,MDL_path + "PRM#VGP" + ATB_Value
                ,MDL_path + "PRM#VFDC" + ATB_Value
                ,MDL_path + "PRM#C1CT" + ATB_Value
                ,MDL_path + "PRM#CTVU" + ATB_Value
                ,MDL_path + "PRM#NCV" + ATB_Value
                ,MDL_path + "PRM#VCAL" + ATB_Value
                ,MDL_path + "PRM#PWVU" + ATB_Value
                ,MDL_path + "PRM#PWT" + ATB_Value
                ,MDL_path + "PRM#O1CT" + ATB_Value
                ,MDL_path + "PRM#O1CG" + ATB_Value
                ,MDL_path + "PRM#O2CT" + ATB_Value
                ,MDL_path + "PRM#O2CG" + ATB_Value
                ,MDL_path + "PRM#CODA" + ATB_Value
                ,MDL_path + "PRM#CODB" + ATB_Value
                ,MDL_path + "PRM#CODC" + ATB_Value
                ,MDL_path + "PRM#OCCT" + ATB_Value
                ,MDL_path + "PRM#CRC1" + ATB_Value
                ,MDL_path + "PRM#CRC2" + ATB_Value
                ,MDL_path + "PRM#O3CT" + ATB_Value
                ,MDL_path + "PRM#O3CG" + ATB_Value
                ,"MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#OB3_Temp|PRM#OB3_Identification" + "|ATB#OB3_SM_Version"
                 ,SLOTC_SFTY_PWD_CONF_PATH+ "PRM#SFMPWDA" + ATB_Value
                ,SLOTC_SFTY_PWD_CONF_PATH + "PRM#SFMPWDB" + ATB_Value
                ,SLOTC_SFTY_PWD_CONF_PATH + "PRM#SFMPWDC" + ATB_Value


            };

            // Two bytes per path, so 62 bytes for 31 paths. Slots whose attribute is missing keep
            // the zero default, and so do all slots when the brick was not resolved.
            byte[] driveCompatData = new byte[CompatbilityElementsPath.Count * 2];
            
            int index = 0;
            foreach (string compatElementsPath in CompatbilityElementsPath)
            {
                if (null != _OpalParametersManagerBrick)
                {
                    var attrib = _OpalParametersManagerBrick.parameterManagerPort.GetAttribute(compatElementsPath);
                    if (null != attrib)
                    {
                        // The attribute bytes are stored swapped, with value[0] at the odd offset.
                        // parseCompatData swaps them back, so on a little-endian host value[0]
                        // ends up as the low byte: bytes {0x34, 0x12} are stored as 0x12, 0x34 and
                        // come back as 0x1234. At least two bytes are required.
                        byte[] value = attrib.AsBytes();
                        driveCompatData[index + 1] = value[0];
                        driveCompatData[index] = value[1];
                    }
                    else
                    {
                        driveCompatData[index + 1] = 0;
                        driveCompatData[index] = 0;
                    }
                    
                }
                // The offset advances even when no brick is available, so each path keeps its
                // fixed position.
                index += 2;
            }

            return driveCompatData;

        }



        // Read drive Compatibility datas from device
        public ushort[] GetDriveCompatibilityDatas()
        {
            // Reads from the drive and returns null when the read fails, whereas the model path
            // always returns an array.
            return ExecuteDeviceCompatibility();
        }


        // Execute drive Compatibility datas
        public ushort[] ExecuteDeviceCompatibility()
        {
            ushort[] compatData = null;
            // A single read of object 0x0090 through the ReadObjects service. The response is
            // expected in the form [success flag, ReadObjectResult[]].
            object[] argRead = { (ushort)0x0090 };
            object[] response = _deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, argRead);

            // Only the type of the success flag is checked, not its value. The data is used
            // whenever exactly one non-empty result comes back; otherwise compatData stays null.
            if (response != null && response.Length != 0 && response[0] is Boolean && response[1] is ReadObjectResult[])
            {
                ReadObjectResult[] objectData = (ReadObjectResult[])response[1];
                if (objectData != null && objectData.Length == 1 && objectData[0].value != null && objectData[0].value.Length != 0)
                {
                    compatData = parseCompatData(objectData[0].value);
                }
            }
            return compatData;
        }

        // Parse compatData
        private ushort[] parseCompatData(byte[] compatData)
        {
            // The result is always 32 words. The loop stops before word 31, so word 31 is always 0
            // and input beyond 62 bytes is ignored; shorter input leaves the trailing words at 0.
            // An odd trailing byte is dropped by the integer division.
            ushort[] compatValue = new ushort[32];
            byte[] bytArray = new byte[2];
            for (int loop = 0; loop < compatData.Length / 2; loop++)
            {
                if (31 == loop)
                    break;

                // The swap into bytArray followed by BitConverter reads each pair big-endian on a
                // little-endian host: bytes 0x12, 0x34 at offsets 0 and 1 give 0x1234.
                bytArray[0] = compatData[loop * 2 + 1];
                bytArray[1] = compatData[loop * 2];
                compatValue[loop] = BitConverter.ToUInt16(bytArray, 0);                
            }
            return compatValue;
        }

        // Convert an array of hex values as string (in hex format) to a string that contains ASCII characters. String must start at position 0
        public string ConvertHexStringToString(string hexStr)
        {
            StringBuilder str = new StringBuilder();
            str.Append(string.Empty);

            // Consumes two hex digits per pass and appends the character with that code, so "4142"
            // becomes "AB" and an empty input gives an empty string. The length must be even: a
            // trailing single digit makes Substring throw, and a non-hex pair makes
            // Convert.ToUInt32 throw FormatException.
            while (hexStr.Length > 0)
            {
                str.Append(Convert.ToChar(Convert.ToUInt32(hexStr.Substring(0, 2), 16)).ToString());
                hexStr = hexStr.Substring(2, hexStr.Length - 2);
            }

            return str.ToString();
        }

        public string FormatFirmwareVersionToString(ushort productVersionCoupled)
        {
            byte most = GetMostSignificantByte(productVersionCoupled);
            byte least = GetLeastSignificantByte(productVersionCoupled);

            // Only the high byte is shown, one hex digit per nibble, and the suffix is fixed:
            // 0x1203 gives V1.2IEXX.
            byte productVersionMostHex = (byte)((most >> 4) & 0x0F);
            byte productVersionLeastHex = (byte)(most & 0x0F);
          
            return "V" + productVersionMostHex.ToString("X") + "." + productVersionLeastHex.ToString("X") + "IEXX";
        }

        // Print productVersionCoupled in a formatted way.  
        public string FormatVersionToString(ushort productVersionCoupled)
        {
            byte most = GetMostSignificantByte(productVersionCoupled);
            byte least = GetLeastSignificantByte(productVersionCoupled);

            // Each of the four nibbles becomes one hex digit: the high byte goes around the dot,
            // and the low byte follows IE. 0x1203 gives V1.2IE03, and 0xA5B4 gives VA.5IEB4.
            byte productVersionMostHex = (byte)((most >> 4) & 0x0F);
            byte productVersionLeastHex = (byte)(most & 0x0F);

            byte productVersionLeas1Hex = (byte)((least >> 4) & 0x0F);
            byte productVersionLeast2Hex = (byte)(least & 0x0F);
            return "V" + productVersionMostHex.ToString("X") + "." + productVersionLeastHex.ToString("X") + "IE" + productVersionLeas1Hex.ToString("X") + productVersionLeast2Hex.ToString("X");
        }

        // Return lower byte of code
        public byte GetLeastSignificantByte(ushort code)
        {
            // 0x1234 gives 0x34.
            return (byte)(code & 0xFF);
        }

        // Return higher byte of Modbus product-specific Exception Codes
        public byte GetMostSignificantByte(ushort code)
        {
            // 0x1234 gives 0x12.
            return (byte)((code >> 8) & 0xFF);
        }

        public ushort[] ByteToShort(byte[] bytesArray)
        {
            ushort[] shortArray = null;

            // Empty or odd-length input returns null rather than an empty or truncated array. Each
            // pair is read big-endian, so {0x12, 0x34, 0xAB, 0xCD} gives {0x1234, 0xABCD}. A null
            // array throws.
            if (bytesArray.Length != 0 && bytesArray.Length % 2 == 0)
            {
                int lenghtOfShortArray = bytesArray.Length / 2;
                shortArray = new ushort[lenghtOfShortArray];
                for (int indexShortArray = 0; indexShortArray < lenghtOfShortArray; indexShortArray++)
                {
                    shortArray[indexShortArray] = GetWord(bytesArray[indexShortArray * 2], bytesArray[indexShortArray * 2 + 1]);
                }
            }

            return shortArray;
        }

        protected static ushort GetWord(byte firstByte, byte secondByte)
        {
            // The first byte becomes the high byte: (0x12, 0x34) gives 0x1234.
            return (ushort)((firstByte << 8) | secondByte);
        }

        #region get from TopologyPanel

        public TopologyInfo GetProjectTopologyInfo()
        {
            // Copies the current topology model values into a TopologyInfo. An attribute that
            // cannot be found leaves its field at the default, so missing model entries are not
            // treated as errors.
            TopologyInfo projectTopolgyInfo = new TopologyInfo();

            IAttribute attr = _deviceBrick.ParametersManager.GetAttribute(REFERENCE_PATH);
            if (null != attr)
            {
                projectTopolgyInfo.Reference = attr.AsString();
            }

            attr = _deviceBrick.ParametersManager.GetAttribute(FIRMWARWE_VERSION_PATH);
            if (null != attr)
            {
                projectTopolgyInfo.FirmwareVersion = attr.AsString();
            }


            attr = _deviceBrick.ParametersManager.GetAttribute(SLOTA_PATH);
            if (null != attr)
            {
                projectTopolgyInfo.SlotA = attr.AsString();
            }
            attr = _deviceBrick.ParametersManager.GetAttribute(SLOTA_REFERENCE_PATH);
            if (null != attr)
            {
                projectTopolgyInfo.SlotAReference = attr.AsString();
            }
            attr = _deviceBrick.ParametersManager.GetAttribute(SLOTB_PATH);
            if (null != attr)
            {
                projectTopolgyInfo.SlotB = attr.AsString();
            }
            attr = _deviceBrick.ParametersManager.GetAttribute(SLOTB_REFERENCE_PATH);
            if (null != attr)
            {
                projectTopolgyInfo.SlotBReference = attr.AsString();
            }
            attr = _deviceBrick.ParametersManager.GetAttribute(SLOTC_PATH);
            if (null != attr)
            {
                projectTopolgyInfo.SlotC = attr.AsString();
            }
            attr = _deviceBrick.ParametersManager.GetAttribute(SLOTC_REFERENCE_PATH);
            if (null != attr)
            {
                projectTopolgyInfo.SlotCReference = attr.AsString();
            }
            attr = _deviceBrick.ParametersManager.GetAttribute(DRIVE_FAMILY_SELECTED_ITEM_PATH);
            if (null != attr)
            {
                projectTopolgyInfo.Family = attr.AsString();
            }
            attr = _deviceBrick.ParametersManager.GetAttribute(STANDARD_MODE_PATH);
            if (null != attr)
            {
                // Standard mode is true only for the exact, case-sensitive string YES, which is
                // the value UpdateDTMTopology writes.
                projectTopolgyInfo.IsStandardMode = attr.AsString().Equals(YES);
            }

            return projectTopolgyInfo;
        }

        public List<string> GetSupportedFirmwareList()
        {
            List<string> supportedFirmwareList = new List<string>();
            if (null != _deviceBrick)
            {
                if (null != _deviceBrick.Kernel)
                {

                    string filePath;

                    // When the data folder is zipped, the configuration file is first extracted to
                    // isolated storage and the first returned path is used. Otherwise the relative
                    // path is resolved under the kernel's data folder.
                    if (null != _deviceBrick.Kernel && _deviceBrick.Kernel.FilesManager.DataFolderZipped)
                    {
                        filePath = _deviceBrick.Kernel.FilesManager.ExtractFileToIsoLatedStorage(_ReferenceFilterConfigurationFilePath)[0];
                    }
                    else
                    {
                        filePath = _deviceBrick.Kernel.GetFullAbsoluteDataPath(null, _ReferenceFilterConfigurationFilePath);
                    }

                    // A missing file or a failed deserialization throws out of this method. A file
                    // holding another type yields null and an empty list.
                    using (Stream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        BinaryFormatter binaryFormatter = new BinaryFormatter();

                        FamilyFirmwareReferenceInfoCollection familyFirmwareReferenceInfoCollection =
                            binaryFormatter.Deserialize(fileStream) as FamilyFirmwareReferenceInfoCollection;

                        if (null != familyFirmwareReferenceInfoCollection)
                        {
                            foreach (FamilyFirmWareReferenceInfo familyFirmwareReferenceInfo in familyFirmwareReferenceInfoCollection.FamilyFirmWareReferenceInfoCollObj)
                            {
                                if (null != familyFirmwareReferenceInfo)
                                {
                                    // One entry may list several versions separated by |; for
                                    // example, V1.2IEXX|V1.3IEXX adds both. Empty pieces are
                                    // skipped and a version repeated across families is added
                                    // once, so the list keeps first-seen order.
                                    if (familyFirmwareReferenceInfo.FirmWareVersion.Contains("|"))
                                    {
                                        string[] spiltString = familyFirmwareReferenceInfo.FirmWareVersion.Split('|');
                                        for (int i = 0; i < spiltString.Length; i++)
                                        {
                                            if (!supportedFirmwareList.Contains(spiltString[i]) && !string.IsNullOrEmpty(spiltString[i]))
                                            {
                                                supportedFirmwareList.Add(spiltString[i]);
                                            }
                                        }
                                    }
                                    else
                                        if (!supportedFirmwareList.Contains(familyFirmwareReferenceInfo.FirmWareVersion) && !string.IsNullOrEmpty(familyFirmwareReferenceInfo.FirmWareVersion))
                                    {
                                        supportedFirmwareList.Add(familyFirmwareReferenceInfo.FirmWareVersion);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The list is empty when the brick or its kernel is missing.
            return supportedFirmwareList;
        }

        #endregion get from TopologyPanel

        public TopologyInfo GetDriveTopologyInfo()
        {
            TopologyInfo driveTopologyInfo = new TopologyInfo();
            // Passed by reference to GetSlotInformation, which only ever sets it to true. It
            // starts false so that a failed slot C read leaves SlotC unset.
            bool isSuccess = false;

            object[] reference = { (ushort)0x0001 };
            object[] firmware = { (ushort)0x0002 };
            object[] slotA = { (ushort)0x008A };
            object[] slotB = { (ushort)0x008B };
            object[] slotC = { (ushort)0x008C };

            // All five reads are issued before any result is checked, so one failed read does not
            // stop the others. Each response is then validated on its own, and a failed one leaves
            // its field at the default.
            object[] responseReference = _deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, reference);
            object[] responseFirmware = _deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, firmware);
            object[] responseSlotA = _deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, slotA);
            object[] responseSlotB = _deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, slotB);
            object[] responseSlotC = _deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, slotC);

            if (responseReference != null && responseReference.Length == 2 && responseReference[0] is Boolean && responseReference[1] is ReadObjectResult[])
            {
                ReadObjectResult[] objectReference = (ReadObjectResult[])responseReference[1];
                if (objectReference != null && objectReference.Length == 1)
                {
                    ReadObjectResult result = objectReference[0];
                    if (result.value != null && result.value.Length != 0)
                    {
                        // The object bytes are decoded as ASCII directly into the reference
                        // string.
                        string test = Encoding.ASCII.GetString(result.value);
                        driveTopologyInfo.Reference = test;
                    }
                }
            }

            if (responseFirmware != null && responseFirmware.Length == 2 && responseFirmware[0] is Boolean && responseFirmware[1] is ReadObjectResult[])
            {
                ReadObjectResult[] objectFirmware = (ReadObjectResult[])responseFirmware[1];
                if (objectFirmware != null && objectFirmware.Length == 1)
                {
                    // The raw ASCII version is reshaped by BuildFirmwareVersion, which needs at
                    // least four characters.
                    string firmwareVersion = Encoding.ASCII.GetString(objectFirmware[0].value);
                    string driveFirmwareVersion = BuildFirmwareVersion(firmwareVersion);
                    // The supported-version substitution runs only when the model defines
                    // supported firmware values; otherwise the drive's version is used as is.
                    if (null != _deviceBrick.ParametersManager.GetAttribute(SUPPORTED_FIRMWARE))
                    {
                        List<string> supportedFirmwareList = GetSupportedFirmwareList();
                        if (null != supportedFirmwareList)
                        {
                            // After sorting, the last entry is the greatest by the default string
                            // comparer. FWToUpdate keeps the drive's own version, while
                            // FirmwareVersion falls back to that greatest entry when the drive's
                            // version is not listed. For example, drive V1.2IEXX with list
                            // {V1.3IEXX, V1.4IEXX} gives FirmwareVersion V1.4IEXX and FWToUpdate
                            // V1.2IEXX.
                            supportedFirmwareList.Sort();
                            driveTopologyInfo.FWToUpdate = driveFirmwareVersion;
                            if (!supportedFirmwareList.Contains(driveFirmwareVersion) && supportedFirmwareList.Count > 0)
                            {
                                driveFirmwareVersion = supportedFirmwareList[supportedFirmwareList.Count - 1];
                            }
                        }
                    }
                    driveTopologyInfo.FirmwareVersion = driveFirmwareVersion;
                }
            }

            if (responseSlotA != null && responseSlotA.Length == 2 && responseSlotA[0] is Boolean && responseSlotA[1] is ReadObjectResult[])
            {
                ReadObjectResult[] objectSlotA = (ReadObjectResult[])responseSlotA[1];
                if (objectSlotA != null && objectSlotA.Length == 1)
                {
                    ReadObjectResult result = objectSlotA[0];
                    if (result.value != null && result.value.Length != 0)
                    {
                        // The first two bytes form a big-endian signed 16-bit value shown in
                        // decimal: {0x00, 0x05} gives "5" and {0xFF, 0xFE} gives "-2". Extra bytes
                        // are ignored, and a single byte throws.
                        Int16 option = BitConverter.ToInt16(new byte[] { result.value[1], result.value[0] }, 0);
                        driveTopologyInfo.SlotA = option.ToString();
                    }
                }
            }

            if (responseSlotB != null && responseSlotB.Length == 2 && responseSlotB[0] is Boolean && responseSlotB[1] is ReadObjectResult[])
            {
                ReadObjectResult[] objectSlotB = (ReadObjectResult[])responseSlotB[1];
                if (objectSlotB != null && objectSlotB.Length == 1)
                {
                    ReadObjectResult result = objectSlotB[0];
                    if (result.value != null && result.value.Length != 0)
                    {
                        Int16 option = BitConverter.ToInt16(new byte[] { result.value[1], result.value[0] }, 0);
                        driveTopologyInfo.SlotB = option.ToString();
                    }
                }
            }

            if (responseSlotC != null && responseSlotC.Length == 2 && responseSlotC[0] is Boolean && responseSlotC[1] is ReadObjectResult[])
            {
                ReadObjectResult[] objectSlotC = (ReadObjectResult[])responseSlotC[1];
                // Slot C goes through the shared helper, which decodes the value the same way as
                // slots A and B.
                string slotCInformation = GetSlotInformation(objectSlotC, 1, ref isSuccess);
                if (isSuccess)
                {
                    driveTopologyInfo.SlotC = slotCInformation;
                }
            }

            // The slot reference fields are not filled here, so UpdateDTMTopology writes their
            // default values when it receives a drive-sourced TopologyInfo.
            return driveTopologyInfo;
        }

        public ushort GetEFW1ValueFromDrive()
        {
                // Reads parameter 0xFBDA through the ReadParamsNonCons service. Unlike the object
                // reads, this one requires the success flag itself to be true. A failed read and a
                // stored value of 0 both return 0.
                ushort value = 0;

                object[] readParams = { (ushort)0xFBDA };
                object[] response = _deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, readParams);

                if (response != null && response.Length == 2 && response[0] is Boolean && (bool)response[0])
                {
                    ReadParamResult[] driveReadParamResult = (ReadParamResult[])response[1];

                    if (driveReadParamResult != null && driveReadParamResult.Length == 1)
                    {
                        for (int i = 0; i < driveReadParamResult.Length; i++)
                        {
                            // The loop runs exactly once because the length was checked to be 1.
                            value = (ushort)(driveReadParamResult[i].value);
                        }
                    }
                }
            return value;
        }
        
        private string BuildFirmwareVersion(string version)
        {
            // Drops a leading zero from each two-digit field and puts a dot between the fields:
            // "0102" gives V1.2IEXX and "1203" gives V12.3IEXX. Only the first four characters are
            // used, and fewer than four throw IndexOutOfRangeException.
            StringBuilder driveFirmwareVersion = new StringBuilder("V");

            if ('0' != version[0]) // Major
            {
                driveFirmwareVersion.Append(version[0]);
            }

            driveFirmwareVersion
                .Append(version[1])
                .Append(".");

            if ('0' != version[2]) // Minor
            {
                driveFirmwareVersion.Append(version[2]);
            }

            driveFirmwareVersion
                .Append(version[3])
                .Append("IEXX");

            return driveFirmwareVersion.ToString();
        }

        private string GetSlotInformation(ReadObjectResult[] results, int expectedResultLength, ref bool isSuccess) 
        {
            string info = string.Empty;
            // Success requires exactly the expected number of results and a non-empty first value.
            // On failure, info stays empty and isSuccess is left untouched, so the caller must
            // initialize it.
            if (results != null  && results.Length == expectedResultLength && results[0].value != null && results[0].value.Length != 0)
            {
                info = BitConverter.ToInt16(new byte[] { results[0].value[1], results[0].value[0] }, 0).ToString();
                isSuccess = true;
            }

            return info;
        }
        public ushort GetMLFAValueFromDrive()
        {
            // Reduces parameter 0x17CC to its bit 1 (mask 0x0002): 0x0006 gives 1 and 0x0005 gives
            // 0. A failed read also gives 0.
            ushort bdrdValue = 0;

            object[] readParams = { (ushort)0x17CC };
            object[] response = _deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, readParams);

            if (response != null && response.Length == 2 && response[0] is Boolean && (bool)response[0])
            {
                ReadParamResult[] driveReadParamResult = (ReadParamResult[])response[1];

                if (driveReadParamResult != null && driveReadParamResult.Length == 1)
                {
                    bdrdValue = (ushort)(((ushort)(driveReadParamResult[0].value) & 0x0002) == 0x0002 ? 1 : 0);
                }
            }

            return bdrdValue;
        }
        #endregion

        #region Update Model with drive or project topology

        /// <summary>
        /// Updates DTM topology.
        /// </summary>       
        /// <param name="driveTopologyInfo">The drive topology information.</param>
        public void UpdateDTMTopology(TopologyInfo driveTopologyInfo)
        {
            // projectModeIscorrect stays true throughout, so the standard-mode attribute follows
            // driveTopologyInfo.IsStandardMode alone. A null driveTopologyInfo throws as soon as a
            // found attribute is written.
            bool projectModeIscorrect = true;
            if (null != _deviceBrick)
            {
                IAttribute topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(REFERENCE_PATH);
                if (null != topologyModelReference)
                {
                    // A null reference or firmware string is written as an empty string here.
                    topologyModelReference.ChangeFrom(this, null != driveTopologyInfo.Reference ? driveTopologyInfo.Reference : string.Empty);
                }

                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(FIRMWARWE_VERSION_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, null != driveTopologyInfo.FirmwareVersion ? driveTopologyInfo.FirmwareVersion : string.Empty);
                }

                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(STANDARD_MODE_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, projectModeIscorrect && driveTopologyInfo.IsStandardMode ? YES : NO);
                }

                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(DRIVE_FAMILY_SELECTED_ITEM_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, null != driveTopologyInfo.Family ? driveTopologyInfo.Family : string.Empty);
                }

                // Reference and firmware are written a second time, this time passing the values
                // unchanged, null included.
                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(REFERENCE_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, driveTopologyInfo.Reference);
                }

                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(FIRMWARWE_VERSION_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, driveTopologyInfo.FirmwareVersion);
                }

                // The Ethernet and Sercos classification runs only for a SystemDeviceBrick, whose
                // extra-data manager holds the Ethernet type attribute.
                if (_deviceBrick is SystemDeviceBrick)
                {
                    IAttribute ethernetType = ((_deviceBrick as SystemDeviceBrick).extraDataParametersManager.GetElement(ETHERNET_TYPE_PATH)) as IAttribute;
                    
                    IAttribute ethernetEmbeded = _deviceBrick.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Ethernet_Temp|PRM#Ethernet_Identification|ATB#Ethernet_EmbededSupported");
                    IAttribute sercosEmbeded = _deviceBrick.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Sercos_Temp|PRM#Sercos_Identification|ATB#Sercos_SercosSupported");
                    object ethernetType_ethernetEmbeded = ReadEthernetIdenParam();

                    ushort ethernetTypeDrive = 0;
                    ushort ethernetEmbededValue = 0;
                    
                    // The reference is read back from the model after it was written above, so
                    // this step depends on that earlier write order.
                    topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(REFERENCE_PATH);
                    string reference = string.Empty;
                    if (null != topologyModelReference)
                    {
                        reference = topologyModelReference.AsString();
                    }

                    // When the drive read is skipped or fails, both words stay 0, and the rules
                    // below still classify that case.
                    if (null != ethernetType_ethernetEmbeded)
                    {
                        if (ethernetType_ethernetEmbeded is object[])
                        {
                            object[] result = ethernetType_ethernetEmbeded as object[];
                            if (null != result)
                            {
                                ethernetTypeDrive = (ushort)result[0];
                                ethernetEmbededValue = (ushort)result[1];
                            }
                        }
                    }

                    // bits_ethernetEmbeded[0] is bit 0 and [1] is bit 1, least significant first.
                    char[] bits_ethernetEmbeded = GetBits(ethernetEmbededValue);

                    string ethernetTypeValue;
                    string ethernetEmbededSupported;
                    string sercosEmbededSupported;

                    // The rules are checked in order. A reference ending in E with type 0x900D and
                    // bits 0 and 1 clear, or ending in E with type 0 and bit 0 clear, gives
                    // embedded Ethernet. A reference ending in S with bit 0 clear and bit 1 set
                    // gives embedded Sercos. Anything else gives None. Example: an S reference
                    // with embedded word 0x0002 is Sercos, while an E reference whose drive read
                    // failed (both words 0) still matches the second rule and counts as Ethernet.
                    if (!string.IsNullOrEmpty(reference) && reference.EndsWith("E") && ethernetTypeDrive == 0x900D
                        && bits_ethernetEmbeded[0].ToString().Equals("0")
                        && bits_ethernetEmbeded[1].ToString().Equals("0"))
                    {
                        ethernetTypeValue = "Embeded";
                        ethernetEmbededSupported = YES;
                        sercosEmbededSupported = NO;
                    }
                    else if (!string.IsNullOrEmpty(reference) && reference.EndsWith("E") && ethernetTypeDrive == 0x0000 
                        && bits_ethernetEmbeded[0].ToString().Equals("0"))
                    {
                        ethernetTypeValue = "Embeded";
                        ethernetEmbededSupported = YES;
                        sercosEmbededSupported = NO;
                    }
                    else if (!string.IsNullOrEmpty(reference) && reference.EndsWith("S") && bits_ethernetEmbeded[0].ToString().Equals("0")
                        && bits_ethernetEmbeded[1].ToString().Equals("1"))
                    {
                        ethernetTypeValue = "Embeded";
                        ethernetEmbededSupported = NO;
                        sercosEmbededSupported = YES;
                    }
                    else

                    {
                        ethernetTypeValue = "None";
                        ethernetEmbededSupported = NO;
                        sercosEmbededSupported = NO;

                    }

                    // Each target attribute is written only if it exists; otherwise its computed
                    // value is dropped.
                    if (null != ethernetType)
                    {
                        ethernetType.ChangeFromString(this, ethernetTypeValue, true);
                    }
                    if (null != ethernetEmbeded)
                    {
                        ethernetEmbeded.ChangeFrom(this, ethernetEmbededSupported);
                    }
                    if (null != sercosEmbeded)
                    {
                        sercosEmbeded.ChangeFrom(this, sercosEmbededSupported);
                    }
                }

                // Slot values and slot references are written as given, without null substitution.
                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(SLOTA_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, driveTopologyInfo.SlotA);
                }
                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(SLOTA_REFERENCE_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, driveTopologyInfo.SlotAReference);
                }
                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(SLOTB_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, driveTopologyInfo.SlotB);
                }
                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(SLOTB_REFERENCE_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, driveTopologyInfo.SlotBReference);
                }
                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(SLOTC_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, driveTopologyInfo.SlotC);
                }
                topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(SLOTC_REFERENCE_PATH);
                if (null != topologyModelReference)
                {
                    topologyModelReference.ChangeFrom(this, driveTopologyInfo.SlotCReference);
                }
            }
        }

        private object ReadEthernetIdenParam()
        {
            object ethernetType_ethernetEmbeded = null;
            // Both addresses go in one request, and the result order follows this array: index 0
            // is the Ethernet type and index 1 is the word whose bits UpdateDTMTopology tests.
            object[] readParams = { IOSO_PARAMETER_ADD, CTVU_PARAMETER_ADD };

            // No request is sent while the protocols manager reports a timeout; null is returned
            // instead.
            if (null != _deviceBrick.ProtocolsManager && !_deviceBrick.ProtocolsManager.IsInTimeout())
            {
                object[] response = _deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, readParams);

                if (response != null && response.Length == 2 && response[0] is Boolean && (bool)response[0])
                {
                    ReadParamResult[] driveReadParamResult = (ReadParamResult[])response[1];

                    // The data is used only when the drive answers every requested address; a
                    // partial answer returns null.
                    if (driveReadParamResult != null && driveReadParamResult.Length == readParams.Length)
                    {
                        ushort ethernetType = (ushort)driveReadParamResult[0].value;
                        ushort embeded = (ushort)driveReadParamResult[1].value;
                        ethernetType_ethernetEmbeded = new object[] { ethernetType, embeded };
                    }
                }
            }
            return ethernetType_ethernetEmbeded;
        }

        private char[] GetBits(ushort value)
        {
            char[] bits = new char[16];
            // Returns the 16 bits least significant first as '0' and '1' characters. For example,
            // 6 is "110" in binary, which reversed and padded gives bits[1] and bits[2] as '1' and
            // all others as '0'.
            char[] charackt = Convert.ToString(value, 2).ToCharArray();
            Array.Reverse(charackt);

            for (int i = 0; i < 16; i++)
            {
                if (i < charackt.Length)
                {
                    bits[i] = charackt[i];
                }
                else
                {
                    bits[i] = '0';
                }
            }

            return bits;
        }
        #endregion Update Model with drive or project topology

        #region ForwardCompatibility

        public void CheckForwardCompatibility()
        {
            // Runs only when the device brick is a SystemDeviceBrick whose forward-compatibility
            // flag is true. Every exception, including those from the helper, is swallowed, so a
            // failure leaves the flags unchanged.
            try
            {
                IAttribute forwardCompAttrib = (_deviceBrick as SystemDeviceBrick)?.ExtraDataParametersManager.GetAttribute(ForwardCompatibility);
                if (null != forwardCompAttrib && forwardCompAttrib.AsBoolean())
                {
                    UInt16 maxValueVgpSupported = 0;
                    IAttribute vgpSupportedAttrib = _deviceBrick?.ParametersManager.GetAttribute(SUPPORTED_VGP);
                    if (null != _deviceBrick && null != vgpSupportedAttrib)
                    {
                        List<string> vgpSupportedValues = vgpSupportedAttrib.AsObject() as List<string>;
                        if (null != vgpSupportedValues)
                        {
                            // Finds the largest supported VGP value. Entries that do not parse as
                            // UInt16 become 0 and never raise the maximum, so {"3", "5", "x"}
                            // gives 5, and an empty or missing list gives 0.
                            foreach (string vgpSupportedValue in vgpSupportedValues)
                            {
                                UInt16 tmpValue;
                                UInt16.TryParse(vgpSupportedValue, out tmpValue);
                                if (tmpValue > maxValueVgpSupported)
                                {
                                    maxValueVgpSupported = tmpValue;
                                }
                            }
                        }
                    }

                    SetAttributeForDynamicTopologyAndForwardCompatibility(maxValueVgpSupported, forwardCompAttrib);
                }
            }
            catch (Exception) { }
        }

        private void SetAttributeForDynamicTopologyAndForwardCompatibility(UInt16 maxValueVgpSupported, IAttribute forwardCompAttrib)
        {
            // When the model's current VGP differs from the highest supported one, dynamic
            // topology is enabled and the forward-compatibility flag is cleared. With VGP 4 and
            // maximum 5 both flags change; with VGP 5 neither does. A missing VGP attribute throws
            // NullReferenceException, which the caller swallows.
            if (Convert.ToUInt16(_deviceBrick.ParametersManager.GetAttribute(DTM_VGP).AsObject()) != maxValueVgpSupported)
            {
                IAttribute dynTopSupported = (_deviceBrick as SystemDeviceBrick)?.ExtraDataParametersManager.GetAttribute(DYNAMICTOPOLOGYSUPPORTED);
                // Neither flag changes unless the dynamic-topology attribute exists, so the two
                // flags always move together.
                if (null != dynTopSupported)
                {
                    dynTopSupported.ChangeFrom(this, true);
                    forwardCompAttrib.ChangeFrom(this, false);
                }
            }
        }
        
        public Boolean DynamicTopologyUploadRequired()
        {
            Boolean isSucceed = false;
            Boolean isChecksum = false;
            try
            {
                // Returns true only when dynamic topology is enabled and the synchronous
                // UpdateTopologyFromPhysical service reports success. Every other path, exceptions
                // included, returns false.
                if (null != _deviceBrick)
                {
                    IAttribute dynTopSupported = (_deviceBrick as SystemDeviceBrick)?.ExtraDataParametersManager.GetAttribute(DYNAMICTOPOLOGYSUPPORTED);

                    if (null != dynTopSupported && dynTopSupported.AsBoolean())
                    {
                        ((SystemDeviceBrick)_deviceBrick).ModeChangingBetweenStandardAndExpert = true;
                        // The mode-changing flag is set on the brick before the service call and
                        // cleared only after a successful response. After a failed call or an
                        // exception it remains true.
                        CheckTopologyResponse topologyResponse = new CheckTopologyResponse();
                        topologyResponse.DynamicTopologyUpdateRequired = false;
                        topologyResponse.TopologyMatch = false;
                        topologyResponse.TopologySupported = true;
                        const string serviceToInvoke = "UpdateTopologyFromPhysical";
                        // The service receives one argument: an array holding the checksum flag,
                        // which is false, and the prepared response object.
                        object[] argument = new object[] { new object[] { isChecksum, topologyResponse } };
                        object[] response = _deviceBrick.ExecuteSynchronousDeviceService(serviceToInvoke, argument);
                        if (response != null && response[0] is Boolean && (bool)response[0])
                        {
                            ((SystemDeviceBrick)_deviceBrick).ModeChangingBetweenStandardAndExpert = false;
                            isSucceed = true;
                        }
                    }
                }
            }
            catch (Exception) { }
            
            return isSucceed;
        }

        #endregion
        /// <summary>
        /// Updates DTM resources table internally.
        /// </summary>       
        /// <param name="binaryConfigFilePath">The reference configuration file path.</param>
        /// <param name="reference">The drive reference.</param>
        public void UpdateDtmInternalTopology(string binaryConfigFilePath, string reference)
        {
            try
            {
                // Fills the model's hardware, voltage, power, current and IP attributes from the
                // reference entry that matches the drive reference. An unknown reference changes
                // nothing, and any exception, including a missing configuration file, is
                // swallowed.
                if (null != _deviceBrick)
                {
                    ReferenceInfo refInfo = CheckForReferenceCompatibility(reference, binaryConfigFilePath);

                    if (refInfo != null)
                    {
                        IAttribute topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(DRIVE_HARDWARETYPE_PATH);
                        if (null != topologyModelReference)
                        {
                            string hardWareType;

                            IAttribute Size_4_5 = _deviceBrick.ParametersManager.GetAttribute(DRIVE_SIZE45_TYPE);
                            // The family comparison ignores case. A standard family is split by
                            // reference suffix into Ethernet (E), Sercos (S) or I/O (anything
                            // else) and marked as not size 4-5. Every other family becomes size
                            // 4-5 Ethernet.
                            if (string.Equals(refInfo.Family, StandardFamily, StringComparison.CurrentCultureIgnoreCase))
                            {
                                // check if it's Ethernet, Sercos, IO Module
                                if (refInfo.Reference.EndsWith("E"))
                                {
                                    hardWareType = EthernetHardware;
                                }
                                else if (refInfo.Reference.EndsWith("S"))
                                {
                                    hardWareType = SercosHardware;
                                }
                                else
                                {
                                    hardWareType = IOModuleHardware;
                                }

                                if (null != Size_4_5)
                                {
                                    Size_4_5.ChangeFrom(this, NO);
                                }
                            }
                            else
                            {
                                hardWareType = Size45EthernetHardware;

                                if (null != Size_4_5)
                                {
                                    Size_4_5.ChangeFrom(this, YES);
                                }
                            }

                            topologyModelReference.ChangeFrom(this, hardWareType);
                        }

                        topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(DRIVE_SUPPLY_VOLTAGE_PATH_MODEL);
                        if (null != topologyModelReference)
                        {
                            // A non-empty single-phase value takes precedence over the three-phase
                            // one. The chosen value is followed by its phase tag, so an empty
                            // single-phase entry yields refInfo.ThreePhase followed by
                            // /ThreePhase.
                            if (string.IsNullOrEmpty(refInfo.SinglePhase))
                            {
                                topologyModelReference.ChangeFrom(this, refInfo.ThreePhase + ThreePhase);
                            }
                            else
                            {
                                topologyModelReference.ChangeFrom(this, refInfo.SinglePhase + SinglePhase);  
                            }
                        }

                        topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(DRIVE_NOMINALPOWER_PATH_MODEL);
                        if (null != topologyModelReference)
                        {
                            topologyModelReference.ChangeFrom(this, refInfo.Power);
                        }

                        topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(DRIVE_NOMINALCURRENT_PATH_MODEL);
                        if (null != topologyModelReference)
                        {
                            topologyModelReference.ChangeFrom(this, refInfo.Current);
                        }

                        topologyModelReference = _deviceBrick.ParametersManager.GetAttribute(DRIVE_IP_PATH_MODEL);
                        if (null != topologyModelReference)
                        {
                            topologyModelReference.ChangeFrom(this, refInfo.IP);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        private ReferenceInfo CheckForReferenceCompatibility(string produtReference, string binaryConfigFilePath)
        {
            // Scans every reference of every family and keeps the last exact, case-sensitive
            // match. Returns null when nothing matches.
            ReferenceInfo matchedReferenceInfo = null;
            // File and deserialization errors propagate to the caller.
            using (Stream fileStream = File.Open(binaryConfigFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                FamilyFirmwareReferenceInfoCollection familyFirmwareReferenceInfoCollection =
                    binaryFormatter.Deserialize(fileStream) as FamilyFirmwareReferenceInfoCollection;

                if (null != familyFirmwareReferenceInfoCollection)
                {
                    foreach (FamilyFirmWareReferenceInfo familyFirmwareReferenceInfo in familyFirmwareReferenceInfoCollection.FamilyFirmWareReferenceInfoCollObj)
                    {
                        if (null != familyFirmwareReferenceInfo)
                        {
                            foreach (ReferenceInfo referenceInfo in familyFirmwareReferenceInfo.ReferenceInfoCollection)
                            {
                                if (null != referenceInfo && referenceInfo.Reference == produtReference)
                                {
                                    matchedReferenceInfo = referenceInfo;
                                }
                            }
                        }
                    }
                }
            }
            return matchedReferenceInfo;
        }

        #region Constants

        /// <summary>
        /// Service names passed to ExecuteCommunicationService: ReadObjects for object reads and
        /// ReadParamsNonCons for parameter reads.
        /// </summary>
        private const string ReadObjectsActionID = "ReadObjects";
        private const string ReadParamsNonConsService = "ReadParamsNonCons";

        /// <summary>
        /// Values written to and compared with YES/NO model attributes; the comparisons are exact
        /// and case-sensitive.
        /// </summary>
        private const string NO = "NO";
        private const string YES = "YES";

        // Hardware types
        private const string EthernetHardware = "Size 1-3 : Ethernet";
        /// <summary>
        /// Hardware type strings written by UpdateDtmInternalTopology. StandardFamily is compared
        /// ignoring case, and the phase suffixes are appended to the supply voltage value.
        /// </summary>
        private const string SercosHardware = "Size 1-3 : Sercos";
        private const string IOModuleHardware = "Size 1-3 : I/O";
        private const string Size45EthernetHardware = "Size 4-5: Ethernet";
        private const string StandardFamily = "Standard";
        private const string ThreePhase = "/ThreePhase";
        private const string SinglePhase = "/SinglePhase";

        //Reference of drive
        private const string REFERENCE_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference";

        //Firmware version
        private const string FIRMWARWE_VERSION_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version";

        //Drive Family
        private const string DRIVE_FAMILY_SELECTED_ITEM_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Family";

        // Standard Mode
        private const string STANDARD_MODE_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_IsStandardMode";

        //Slot A
        private const string SLOTA_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_O1CT";

        //Slot B
        private const string SLOTB_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_O2CT";

        //Slot C
        private const string SLOTC_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_O3CT";

        //Drive hardware
        private const string DRIVE_HARDWARETYPE_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_HardwareType";

        //Is Size4_5
        private const string DRIVE_SIZE45_TYPE = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_IsSize45Device";

        //Drive IP
        private const string DRIVE_IP_PATH_MODEL = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_IP";

        //Drive Supply voltage
        private const string DRIVE_SUPPLY_VOLTAGE_PATH_MODEL = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Supply Voltage";

        //Drive Nominal Power
        private const string DRIVE_NOMINALPOWER_PATH_MODEL = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Nominal Power";

        //Drive Nominal Current
        private const string DRIVE_NOMINALCURRENT_PATH_MODEL = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Nominal Current";

        //SLOT A REFERENCE
        private const string SLOTA_REFERENCE_PATH = "MDL#Topology|CFG#OB1_Temp|PRM#OB1_Identification|ATB#OB1_Reference";

        //SLOT B REFERENCE
        private const string SLOTB_REFERENCE_PATH = "MDL#Topology|CFG#OB2_Temp|PRM#OB2_Identification|ATB#OB2_Reference";

        //SLOT C REFERENCE
        private const string SLOTC_REFERENCE_PATH = "MDL#Topology|CFG#OB3_Temp|PRM#OB3_Identification|ATB#OB3_Reference";

        /// <summary>
        /// Ends with a separator so that callers can append PRM#&lt;id&gt; directly; MDL_path
        /// follows the same rule.
        /// </summary>
        private const string SLOTC_SFTY_PWD_CONF_PATH = "MDL#DeviceParameters|CFG#SafetyPwdConf|";

        private const string MDL_path = "MDL#DeviceParameters|CFG#RAM|";

        //SLOT C SAFETY CONFIG
        private const string SM_Version_PATH = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#OB3_Temp|PRM#OB3_Identification";

        //ethernet type of option
        private const string ETHERNET_TYPE_PATH = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";



        /// <summary>
        /// Points at the supported-values property of the firmware version attribute.
        /// GetDriveTopologyInfo only checks that it exists and then reads the supported list from
        /// the configuration file.
        /// </summary>
        private const string SUPPORTED_FIRMWARE = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues";


        #region ForwardCompatibility
        //Forward compatibility check attributes       
        private const string ForwardCompatibility = "MDL#Environment|CFG#DeviceStates|PRM#ForwardCompatibility|ATB#value";
        /// <summary>
        /// The supported VGP values are read as a List&lt;string&gt;, and DTM_VGP holds the value
        /// compared against their maximum.
        /// </summary>
        private const string SUPPORTED_VGP = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_VGP|PPT#SupportedValues";
        private const string DTM_VGP = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_VGP";
        private const string DYNAMICTOPOLOGYSUPPORTED = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DynamicTopologySupported";
        #endregion
        #endregion

        #region SlotC for ccontrolled EN

        /// <summary>
        /// Starts with a separator and is appended after PRM#&lt;id&gt; to reach the value
        /// attribute.
        /// </summary>
        private const string ATB_Value = "|ATB#Value";
        /// <summary>
        /// Second address in the ReadEthernetIdenParam request; its word supplies the bits tested
        /// for embedded Ethernet or Sercos.
        /// </summary>
        private const ushort CTVU_PARAMETER_ADD = 0x07F2;

        #endregion

        /// <summary>
        /// Null until getDeviceCompatDatas resolves it; UpdateValueInModel depends on it.
        /// </summary>
        private OpalParametersManagerBrick _OpalParametersManagerBrick;
        /// <summary>
        /// Appended to the kernel's domain id to find the parameter-model brick.
        /// </summary>
        private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";

        #region Reference filter configuration file

        /// <summary>
        /// A relative path that GetSupportedFirmwareList resolves either by extracting the file
        /// from the zipped data folder or under the kernel's data path.
        /// </summary>
        private const string _ReferenceFilterConfigurationFilePath = @"data\TopologyFiles\ReferenceFilterConfiguration";

        #endregion
    }
}
