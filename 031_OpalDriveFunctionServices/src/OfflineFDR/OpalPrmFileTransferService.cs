/*
 * Builds the byte package for an offline parameter-file transfer to the drive. PreparePrmFileBody
 * runs the steps in a fixed order. BeforeExecute loads the device parameter model, a copy of the
 * supported file names with their versions, and the communication card flag; safety entries are
 * then dropped when the safety check fails. EncodeTheDataToDownload maps each supported file to a
 * drive-side path and fills _dictionaryOfFileNameAndData with its content. PrePareConfPackageFile
 * serialises that dictionary into Conf.pck in a fresh temp folder and runs minizip.exe over it
 * together with the compat, preset and manifest files, returning the archive bytes. Each step
 * reads fields set by the one before, so the order cannot change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using ArchitectureLayer.Architecture;
using CommonDtmFunctions.OfflineFdrTransfer;
using RENLAVO.SysDev.Architecture;
using OpalDriveFunctionServices;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using DllCheckSumManager;
using CommonDtmShared;
using static CommonDtmShared.FactorySettings.FactorySettingsOptions;
using ParametersManager.Valorizations.Groups;
using CommonParametersManager;


namespace OpalDriveFunctionServices.OfflineFDR
{
    /// <summary>
    /// OpalPrmFileTransferService is the class to call for downloading file for file transfer in Opal
    /// </summary>
    public class OpalPrmFileTransferService : PrmFileTransferService
    {
        #region Variable

        /// <summary>
        /// Set in BeforeExecute when the RAM O1CT value is exactly "ADV". It decides whether
        /// ComOption.cfg and the ADV option security policy are packaged at all.
        /// </summary>
        bool communicationCardExists = false;

        /// <summary>
        /// Maps a drive-side path, or a bare name for files written at the archive root, to its
        /// content. EncodeTheDataToDownload clears and refills it; BuildConfigDependantFiles checks
        /// it for duplicates, and PrePareConfPackageFile reads it.
        /// </summary>
        private Dictionary<string, byte[]> _dictionaryOfFileNameAndData;

        #endregion

        #region Variable

        /// <summary>
        /// Maps a supported file name without its .cfg extension to its model file version. It is
        /// copied from the model in BeforeExecute and is null when the model reports no list, in
        /// which case nothing is encoded.
        /// </summary>
        private Dictionary<string, string> dictionaryOfFileNamesAndTheirVersion;

        private const string presetGroupName = "PresetParameterGroup";
        private const string confPresetIni = "ConfPreset.ini";

        #endregion
        
        public OpalPrmFileTransferService(IArchitectureElement serviceOwner) : base(serviceOwner) { }

        IModel deviceParameterModel;
        /// <summary>
        /// The top of the device tree, found by GetRootDevice. The Topology and ExtraData attribute
        /// lookups below are read from this brick, not from _deviceBrick.
        /// </summary>
        RENLAVO.SysDev.Architecture.IDeviceBrick systemDeviceBrick;
        /// <summary>
        /// These names go to /Custom/ConfCmn/ for Conf0 and, in OEM mode, to /OEM/ConfCmn/. The
        /// list is rebuilt on each BeforeExecute.
        /// </summary>
        private List<string> confCommonFiles;
        /// <summary>
        /// Set to true in EncodeTheDataToDownload when the factory settings mode is OEMMode. It
        /// selects the OEM folder files and which fixed CfgBaseNotFactVar.cfg content is added.
        /// </summary>
        bool isOemmode = false;
        /// <summary>
        /// Holds the last attribute found at the downgraded path. When a later lookup finds
        /// nothing, the cached attribute is read instead.
        /// </summary>
        private IAttribute downgradedComAtt;
        private IAttribute downgradedModeAtt;
        private const string O3CTParamterPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_O3CT";
        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
        private const string VGPPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_VGP";
        private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";
        /// <summary>
        /// Threshold for the RAM VGP value: below it the Profinet security policy goes under
        /// /Security/C/, and from it upward under /Security/A/.
        /// </summary>
        private const int ProfinetSecuritySupportFirmwareValue = 13;

        #region Method to remove safety module tokens if safety module does not exist
        /// <summary>
        /// Remove the token to download the Safety control files from Drive
        /// </summary>
        private void RemoveSafetyModuleTokenExists()
        {
            // Both safety keys are removed together even if only one is present. Dictionary.Remove
            // on a missing key just returns false, so the guard only avoids needless calls.
            if (dictionaryOfFileNamesAndTheirVersion.ContainsKey("CfgSafetyConfigurationVar") || dictionaryOfFileNamesAndTheirVersion.ContainsKey("CfgSafetyCustomVar"))
            {
                dictionaryOfFileNamesAndTheirVersion.Remove("CfgSafetyConfigurationVar");
                dictionaryOfFileNamesAndTheirVersion.Remove("CfgSafetyCustomVar");
            }
        }

        /// <summary>
        /// Checking if safety module is pressent
        /// </summary>
        /// <returns></returns>
        private bool CheckIfSafetyModuleIsPresent()
        {
            /*Getting the parameter from the _deviceBrick*/
            IAttribute o3ctAttribute = this.systemDeviceBrick.ParametersManager.GetAttribute(O3CTParamterPath);
            /*comparing the value and allowing to true and false*/
            if (o3ctAttribute != null && o3ctAttribute.AsString().Equals("136"))
            {
                // Only an exact, case-sensitive "136" counts. A missing attribute counts as
                // absent, which makes PreparePrmFileBody drop both safety entries.
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Gets the root device i.e. communication brick
        /// </summary>
        /// <param name="deviceBrick">device brick i.e 'System Device'</param>
        /// <returns>root Device Brick</returns>
        private IDeviceBrick GetRootDevice(IDeviceBrick deviceBrick)
        {
            // Follows ParentDevice links up to the top. The self-parent test stops a brick that
            // names itself as its parent from looping forever. A brick with no parent is returned
            // as its own root.
            IDeviceBrick rootBrick = deviceBrick;
            while (rootBrick.ParentDevice != null && rootBrick.ParentDevice != rootBrick)
            {
                rootBrick = rootBrick.ParentDevice;
            }

            return rootBrick;
        }

        /// <summary>
        /// This method is called before execution
        /// to get the file version
        /// </summary>
        private void BeforeExecute()
        {
            if (_deviceBrick != null)
            {
                // systemDeviceBrick is set before the parameter-manager cast, so it is available
                // even when the cast fails.
                systemDeviceBrick = GetRootDevice(_deviceBrick); // using the system device path to get all the attributes needed
                IDtmParametersManagerPort dtmParameterManager = _deviceBrick.ParametersManager as IDtmParametersManagerPort;
                // The supported-file list (as a copy) and the communication card flag are read on
                // every run, so entries that RemoveSafetyModuleTokenExists removes apply to one run only.
                if (dtmParameterManager != null)
                {
                    deviceParameterModel = dtmParameterManager.GetModel("DeviceParameters");
                    if (deviceParameterModel != null)
                    {
                        var supportedFileDetails = ((IModel)deviceParameterModel).GetSupportedFileDetails();
                        dictionaryOfFileNamesAndTheirVersion = supportedFileDetails != null ? new Dictionary<string, string>(supportedFileDetails) : null;
                        IExtendedAttribute comCardConfiguration = deviceParameterModel.GetConfiguration("RAM")?.GetParameter("O1CT")?.GetAttribute("Value");
                        // The flag is reset before the check so a card seen on an earlier run does
                        // not carry over.
                        communicationCardExists = false;
                        if (comCardConfiguration != null && comCardConfiguration.AsString() == "ADV")
                        {
                            communicationCardExists = true;
                        }
                    }
                }
            }
            // The list is rebuilt whether or not _deviceBrick is set, so the later Contains checks
            // always have a list.
            confCommonFiles = new List<string>();
            confCommonFiles.Add("CfgCommonNotFactVar.cfg");
            confCommonFiles.Add("CfgCommonPrm.cfg");
            confCommonFiles.Add("CfgParametersProtectionVar.cfg");
            confCommonFiles.Add("CfgHmiConfigurationsNameVar.cfg");
            confCommonFiles.Add("CfgBaseNotFactVar.cfg");
        }

        /// <summary>
        /// Processing the given files and their versions into the dictionary of file names and their data to download
        /// </summary>
        private void EncodeTheDataToDownload()
        {
            // Second byte of every Consistent.log entry added after the main loop.
            byte activeConfigArray = 0x0F;
            // Clear is needed when the dictionary is reused. Without it, the fixed entries added
            // with Add at the end would throw on duplicate keys.
            if (_dictionaryOfFileNameAndData == null)
            {
                _dictionaryOfFileNameAndData = new Dictionary<string, byte[]>();
            }
            else
            {
                _dictionaryOfFileNameAndData.Clear();
            }

            DriveFunctionsUtility driveUtility = new DriveFunctionsUtility();
            /*Reading parameters from Factory Setting*/
            FactorySettingsMode cgty = driveUtility.GetFactorySettingsModeFromCgty(_deviceBrick);
            // Each enabled flag adds one more customer configuration folder, Conf1 to Conf3, after
            // the main loop.
            bool isEnabled1 = driveUtility.ReadDeviceStateParamOffline((IDeviceBrick)_deviceBrick, "CusConf1Value");
            bool isEnabled2 = driveUtility.ReadDeviceStateParamOffline((IDeviceBrick)_deviceBrick, "CusConf2Value");
            bool isEnabled3 = driveUtility.ReadDeviceStateParamOffline((IDeviceBrick)_deviceBrick, "CusConf3Value");

            if (cgty == FactorySettingsMode.OEMMode)
            {
                isOemmode = true;
            }
            // With no supported-file list the dictionary stays empty, including the fixed
            // Consistent.log, CfgBaseNotFactVar and MANIFEST entries.
            if (dictionaryOfFileNamesAndTheirVersion != null)
            {
                // Each supported name becomes a drive path. Common files go under /Custom/ConfCmn/
                // and Ethernet and option files under /Modules. Safety and security policy files
                // get fixed paths, the compat and preset files keep bare names, and every other
                // file goes under /Custom/Conf0/. Entries skipped with continue get no content.
                foreach (KeyValuePair<string, string> fileNameVersionPair in dictionaryOfFileNamesAndTheirVersion)
                {
                    string file = fileNameVersionPair.Key + ".cfg";
                    string modelFileVersion = fileNameVersionPair.Value;
                    string simulatedfilename = fileNameVersionPair.Key;
                    // Only the stored name changes, to ConfPreset.ini; the version and the name
                    // used to fetch content stay the entry's own.
                    if (fileNameVersionPair.Key.Equals("PresetDataFileEncoder"))
                    {
                        file = confPresetIni;
                        modelFileVersion = fileNameVersionPair.Value;
                        simulatedfilename = fileNameVersionPair.Key;
                    }
                    // A new handler is created for each entry, but only the two Profinet security
                    // policy branches use it.
                    OpalSystemServices.Identification.ProfinetCompatibilityHandler profinetCompatibilityHandler = new OpalSystemServices.Identification.ProfinetCompatibilityHandler(systemDeviceBrick);
                    if (confCommonFiles.Contains(file))
                    {
                        file = "/Custom/ConfCmn/" + file;
                    }
                    else if (file.Equals("EthernetEmb.cfg") || file.Equals("EthernetEmbV2.cfg"))
                    {
                        // Both EthernetEmb and EthernetEmbV2 map to this same utility path, so at
                        // most one of them supplies the content stored under it.
                        string filePath = driveUtility.GetFilePathForEthernet((IDeviceBrick)_deviceBrick, "Ethernet_Embedded_File_Path");
                        file = "/Modules" + filePath;
                        IAttribute vgpValue = systemDeviceBrick.ParametersManager.GetAttribute(VGPPath);
                        //empty file download scenario
                        if (!DowngradedCom())
                        {
                            // Not downgraded: a VGP of "0" on a drive that is not a shadow drive
                            // keeps EthernetEmb and skips EthernetEmbV2; any other VGP keeps V2
                            // and skips EthernetEmb. With no VGP attribute neither is skipped, and
                            // whichever entry the loop reaches first claims the path.
                            if (vgpValue != null)
                            {
                                if (vgpValue.AsString().Equals("0") && !this.IsShadowDrive())
                                {
                                    if (simulatedfilename.Equals("EthernetEmbV2"))
                                    {
                                        continue;
                                    }
                                }
                                else if (simulatedfilename.Equals("EthernetEmb"))
                                {
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // Downgraded: both entries fetch content under one simulated name,
                            // chosen by the same VGP and shadow test. The first entry reached
                            // fills the path, and the ContainsKey check then skips the second.
                            if (vgpValue != null && vgpValue.AsString().Equals("0") && !this.IsShadowDrive())
                            {
                                simulatedfilename = "EthernetEmb";
                            }
                            else
                            {
                                simulatedfilename = "EthernetEmbV2";
                            }
                        }
                    }
                    else if (file.Equals("ComOption.cfg"))
                    {
                        // Without an ADV card no option file is packaged at all.
                        if (file.Equals("ComOption.cfg") && !communicationCardExists)
                        {
                            continue;
                        }

                        string filePath = driveUtility.GetFilePathForEthernet((IDeviceBrick)_deviceBrick, "Ethernet_Option_File_Path");
                        file = "/Modules" + filePath;
                        // In downgraded communication the utility path is replaced by a fixed ADV
                        // path.
                        if (this.DowngradedCom())
                        {
                            filePath = "/Conf/A/ADV/UAP0/Config.eth";
                            file = "/Modules" + filePath;
                        }
                    }
                    else if (file.Equals("CfgSafetyConfigurationVar.cfg"))
                    {
                        // Both safety files keep their model names for fetching content, which is
                        // read with the ExportCFGSafety argument below because their paths contain
                        // SftyConfig or SftyCstm.
                        file = "/Modules/Conf/C/SFTY/SftyConfig.cfg";
                    }
                    else if (file.Equals("CfgSafetyCustomVar.cfg"))
                    {
                        file = "/Modules/Conf/C/SFTY/SftyCstm.cfg";
                    }
                    else if (file.Equals("SecurityPolicyFileEncoder.cfg"))
                    {
                        file = "/Security/1/ADV/IPCL/securityPolicy.cfg";
                    }
                    else if (file.Equals("SecurityPolicyFileEncoderAdvEthOption.cfg"))
                    {
                        // This policy needs both the ADV card and CAL support on the option
                        // module.
                        if (!communicationCardExists || !this.IsOptionModuleSupportsCAL())
                        {
                            continue;
                        }
                        file = "/Security/A/ADV/UAP0/securityPolicy.cfg";
                    }
                    else if (file.Equals("SecurityPolicyFileEncoderForProfinet.cfg"))
                    {
                        // Skipped without a PNT card, without CAL support, or when the V2 board is
                        // used, since the V2 entry covers that case.
                        if (!ProfinetModuleExist() || !this.IsOptionModuleSupportsCAL() || profinetCompatibilityHandler.IsProfinetV2BoardUsed())
                        {
                            continue;
                        }

                        if (deviceParameterModel != null)
                        {
                            // Picks the path from the RAM VGP value. Example: 12 gives
                            // /Security/C/PNT/IOC/, while 13 or more gives /Security/A/PNT/IOC/.
                            // With no model or a null value the file keeps the name
                            // SecurityPolicyFileEncoderForProfinet.cfg.
                            object value = deviceParameterModel.GetConfiguration("RAM").GetParameter("VGP").GetAttribute("Value").AsObject();
                            if (value != null)
                            {
                                if (System.Convert.ToInt32(value) < ProfinetSecuritySupportFirmwareValue)
                                {
                                    file = "/Security/C/PNT/IOC/securityPolicy.cfg";
                                }
                                else
                                {
                                    file = "/Security/A/PNT/IOC/securityPolicy.cfg";
                                }
                            }
                        }
                    }
                    else if (file.Equals("SecurityPolicyFileEncoderForProfinetV2.cfg"))
                    {
                        if (!profinetCompatibilityHandler.IsProfinetV2BoardUsed() || !this.IsOptionModuleSupportsCAL())
                        {
                            continue;
                        }
                        // This is the same path as a Profinet entry on firmware 13 or above.
                        // IsProfinetV2BoardUsed lets only one of the two branches through, and
                        // ContainsKey keeps the first in any case.
                        file = "/Security/A/PNT/IOC/securityPolicy.cfg";
                    }
                    else if (!file.Equals("PrdConfigPackCompat.cfg")
                        && !file.Equals(confPresetIni))
                    {
                        // PrdConfigPackCompat.cfg and ConfPreset.ini keep their bare names, so
                        // PrePareConfPackageFile can find them by key and write them as separate
                        // archive inputs.
                        file = "/Custom/Conf0/" + file;
                    }

                    // The first entry for a path wins. Missing content, from a null model or null
                    // bytes, just leaves that path out of the package.
                    if (!_dictionaryOfFileNameAndData.ContainsKey(file))
                    {
                        byte[] bytecollectionofData;
                        if (file.Contains("SftyConfig") || file.Contains("SftyCstm"))
                        {
                            bytecollectionofData = deviceParameterModel?.GetFileContent(simulatedfilename, modelFileVersion, "ExportCFGSafety");
                        }
                        else
                        {
                            bytecollectionofData = deviceParameterModel?.GetFileContent(simulatedfilename, modelFileVersion, "");
                        }
                        if (bytecollectionofData != null)
                        {
                            _dictionaryOfFileNameAndData.Add(file, bytecollectionofData);
                        }
                    }
                }

                // Conf0 always gets a Consistent.log. Each enabled customer configuration, and OEM
                // mode, adds its own folder files plus a Consistent.log with the same two bytes.
                byte[] activeConfigdata = new byte[] { 0x00, activeConfigArray };
                _dictionaryOfFileNameAndData.Add("/Custom/Conf0/Consistent.log", activeConfigdata);
                if (isEnabled1)
                {
                    this.BuildConfigDependantFiles("/Custom/Conf1/");
                    _dictionaryOfFileNameAndData.Add("/Custom/Conf1/Consistent.log", activeConfigdata);
                }
                if (isEnabled2)
                {
                    this.BuildConfigDependantFiles("/Custom/Conf2/");
                    _dictionaryOfFileNameAndData.Add("/Custom/Conf2/Consistent.log", activeConfigdata);
                }
                if (isEnabled3)
                {
                    this.BuildConfigDependantFiles("/Custom/Conf3/");
                    _dictionaryOfFileNameAndData.Add("/Custom/Conf3/Consistent.log", activeConfigdata);
                }
                if (isOemmode)
                {
                    // For an OEM folder, BuildConfigDependantFiles also places the common files,
                    // except CfgBaseNotFactVar.cfg, under /OEM/ConfCmn/.
                    this.BuildConfigDependantFiles("/OEM/Conf0/");
                    _dictionaryOfFileNameAndData.Add("/OEM/Conf0/Consistent.log", activeConfigdata);
                    /*Adding CfgBaseNotFactVar.cfg file entries with value the only difference from else case is factory Setting is changed to 2*/
                    _dictionaryOfFileNameAndData.Add("/Common/CfgBaseNotFactVar.cfg", new byte[] { 0x00, 0x01, 0x07, 0x10, 0x00, 0x03, 0x00, 0x01, 0x0A, 0x12, 0xB6, 0xD9, 0xC1});
                }
                else
                {
                    /*Adding CfgBaseNotFactVar.cfg file entries with value 0*/
                    _dictionaryOfFileNameAndData.Add("/Common/CfgBaseNotFactVar.cfg", new byte[] { 0x00, 0x01, 0x07, 0x10, 0x00, 0x03, 0x00, 0x01, 0x00, 0x3D, 0x3C, 0x0F, 0x17});
                }
                /*Adding the manifest file microcode*/
                byte[] manifest = Properties.Resource.MANIFEST;
                // The manifest is stored under its bare name so PrePareConfPackageFile writes it
                // as a standalone archive input as well as a Conf.pck record.
                _dictionaryOfFileNameAndData.Add("MANIFEST.MF", manifest);
            }
        }

        /// <summary>
        /// Prepartion of the *.pck file needed for downloading
        /// </summary>
        /// <returns>byte array . Minizip.exe</returns>
        private byte[] PrePareConfPackageFile()
        {
            // The result stays null unless minizip runs and exits with code 0. PreparePrmFileBody
            // passes that null straight on.
            byte[] ret = null;
            bool pathEmpty = false;
            string strCmdText = null;
            bool checkProcessStart = false;
            string directory = null;
            if (((IArchitectureElement)_deviceBrick).Kernel != null)
            {
                string absoluteDir = ((IArchitectureElement)_deviceBrick).Kernel.GetFullAbsoluteBinPath("");
                try
                {
                    // Each run gets a new GUID-named temp folder, so files from different runs do
                    // not mix. The delete only matters if such a folder already exists.
                    directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                    if (Directory.Exists(directory))
                    {
                        Directory.Delete(directory, true);
                    }
                    Directory.CreateDirectory(directory);
                    strCmdText = Path.Combine(absoluteDir, "minizip.exe");
                }
                catch (Exception exp)
                {
                    // A failure here, like a missing Kernel, leaves no usable folder, so all later
                    // work is skipped and null is returned.
                    pathEmpty = true;
                }
            }

            if (!pathEmpty && directory != null)
            {
                // Minizip arguments come in this order: flags, the output archive ConfPackage.cfg,
                // then the inputs PrdConfigPackCompat.cfg, ConfPreset.ini when present,
                // MANIFEST.MF and Conf.pck, each in quotes.
                string confPackPath = Path.Combine(directory, "ConfPackage.cfg");
                StringBuilder cmdtxt = new StringBuilder();
                cmdtxt.AppendFormat("-1 ");/*Fastest compression*/
                cmdtxt.AppendFormat("-9 ");/*Best compression*/
                cmdtxt.AppendFormat("-j ");/*Store only the file names, without their directory*/
                cmdtxt.AppendFormat("\"");/*Path provided in the double quotes for Directory*/
                cmdtxt.AppendFormat(confPackPath);/*full Directory path for the Minizip.exe file*/
                cmdtxt.AppendFormat("\" ");/*Path provided in the double quotes for Directory*/

                string compatFilePath = Path.Combine(directory, "PrdConfigPackCompat.cfg");
                cmdtxt.AppendFormat("\"");/*Path provided in the double quotes for Directory*/
                cmdtxt.AppendFormat(compatFilePath);/*full Directory path for the Minizip.exe file*/
                cmdtxt.AppendFormat("\" ");/*Path provided in the double quotes for Directory*/

                // ConfPreset.ini is added only when the model has the preset group and the encoder
                // actually produced the file.
                if (deviceParameterModel?.GetGroup(presetGroupName) != null && _dictionaryOfFileNameAndData.ContainsKey(confPresetIni))
                {
                    string confPresetPath = Path.Combine(directory, confPresetIni);
                    cmdtxt.AppendFormat("\"");/*Path provided in the double quotes for Directory*/
                    cmdtxt.AppendFormat(confPresetPath);/*full Directory path for the Minizip.exe file*/
                    cmdtxt.AppendFormat("\" ");/*Path provided in the double quotes for Directory*/
                }

                string manifestPath = Path.Combine(directory, "MANIFEST.MF");
                cmdtxt.AppendFormat("\"");/*Path provided in the double quotes for Directory*/
                cmdtxt.AppendFormat(manifestPath);/*full Directory path for the Minizip.exe file*/
                cmdtxt.AppendFormat("\" ");/*Path provided in the double quotes for Directory*/

                string confFilePath = Path.Combine(directory, "Conf.pck");
                cmdtxt.AppendFormat("\"");/*Path provided in the double quotes for Directory*/
                cmdtxt.AppendFormat(confFilePath);/*full Directory path for the Minizip.exe file*/
                cmdtxt.AppendFormat("\" ");/*Path provided in the double quotes for Directory*/

                // Every dictionary entry, bare-named ones included, is also written into Conf.pck
                // as a record: one byte for the name length, the ASCII name ending in a NUL, a
                // 4-byte big-endian content length, then the content. Example: "/MANIFEST.MF" plus
                // its NUL is 13 bytes, so that record starts with 0x0D.
                List<byte> data = new List<byte>();
                foreach (var item in _dictionaryOfFileNameAndData)
                {
                    string fileNameFinal = item.Key;
                    if (item.Key == "PrdConfigPackCompat.cfg")
                    {
                        // The three bare-named files are also written as separate files in the
                        // temp folder for minizip, and get a leading slash in their Conf.pck
                        // record.
                        using (FileStream fs = File.Create(Path.Combine(directory, item.Key), item.Value.Length))
                        {
                            fs.Write(item.Value, 0, item.Value.Length);
                        }
                        fileNameFinal = "/" + fileNameFinal;
                    }
                    if (item.Key == confPresetIni)
                    {
                        using (FileStream fs = File.Create(Path.Combine(directory, item.Key), item.Value.Length))
                        {
                            fs.Write(item.Value, 0, item.Value.Length);
                        }
                        fileNameFinal = "/" + fileNameFinal;
                    }
                    if (item.Key == "MANIFEST.MF")
                    {
                        using (FileStream fs = File.Create(Path.Combine(directory, item.Key), item.Value.Length))
                        {
                            fs.Write(item.Value, 0, item.Value.Length);
                        }
                        fileNameFinal = "/" + fileNameFinal;
                    }

                    fileNameFinal += "\0";
                    byte[] fileName = Encoding.ASCII.GetBytes(fileNameFinal);
                    // BitConverter uses the machine's byte order. On little-endian hardware the
                    // reverse gives big-endian, so a length of 300 becomes 00 00 01 2C.
                    byte[] fileLength = BitConverter.GetBytes(item.Value.Length);
                    Array.Reverse(fileLength); // This is to convert to the Big Endian format

                    // The cast keeps only the low 8 bits, so a name including its NUL is expected
                    // to stay under 256 bytes.
                    data.Add((byte)fileName.Length);
                    data.AddRange(fileName);
                    data.AddRange(fileLength);
                    data.AddRange(item.Value);
                }

                using (FileStream fs = File.Create(Path.Combine(directory, "Conf.pck"), data.Count))
                {
                    fs.Write(data.ToArray(), 0, data.Count);
                }

                string strargs;
                strargs = cmdtxt.ToString().Trim();
                if (!string.IsNullOrEmpty(strCmdText))
                {
                    // minizip.exe is started only when its checksum matches one of the listed
                    // hashes. Otherwise a warning box is shown and null is returned.
                    if (new ValidateDllCheckSum().ValidateChecksum(strCmdText, OpalChecksumManager.OpalChecksumManager.PossibleExeHashKeys))
                    {
                        ProcessStartInfo processStartInfo = new ProcessStartInfo(strCmdText, strargs);
                        processStartInfo.CreateNoWindow = true;
                        processStartInfo.RedirectStandardOutput = true;
                        processStartInfo.RedirectStandardError = true;
                        processStartInfo.RedirectStandardInput = true;
                        processStartInfo.UseShellExecute = false;
                        processStartInfo.WorkingDirectory = directory;

                        using (Process cmdProcess = new Process() { StartInfo = processStartInfo })
                        {
                            cmdProcess.ErrorDataReceived += new DataReceivedEventHandler(process_ErrorDataReceived);
                            cmdProcess.OutputDataReceived += new DataReceivedEventHandler(process_OutputDataReceived);
                            // An old archive is deleted first so a stale ConfPackage.cfg cannot be
                            // read back as this run's result.
                            if (File.Exists(confPackPath))
                            {
                                File.Delete(confPackPath);
                            }
                            try
                            {
                                cmdProcess.Start();
                                cmdProcess.BeginErrorReadLine();
                                cmdProcess.BeginOutputReadLine();
                            }
                            catch (Exception ex)
                            {
                                checkProcessStart = false;
                            }
                            // Polls in 5 ms steps until the process ends. Output and error lines
                            // are read asynchronously into the empty handlers, so the redirected
                            // pipes are drained while it runs.
                            while (!cmdProcess.HasExited)
                            {
                                cmdProcess.WaitForExit(5);
                            }
                            
                            if (cmdProcess.HasExited)
                            {
                                // Only exit code 0 counts as success. Any other code leaves the
                                // result null.
                                if (cmdProcess.ExitCode == 0)
                                {
                                    checkProcessStart = true;
                                }
                                else if (cmdProcess.ExitCode == -1)
                                {
                                    checkProcessStart = false;
                                }
                            }

                            if (checkProcessStart == true)
                            {
                                ret = File.ReadAllBytes(confPackPath);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(CommonDtmShared.Common.Utilities.Checksum_Validation_Warning_Message, CommonDtmShared.Common.Utilities.Warning_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Lines are consumed and dropped; reading them only keeps the redirected streams flowing.
        /// </summary>
        private void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        private void process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Adds copies of the folder-specific files under confName. Compat, ComOption, both
        /// Ethernet files, both safety files, the preset and three of the security policy names are
        /// skipped. Common files are skipped too, except that for an OEM folder all but
        /// CfgBaseNotFactVar.cfg go to /OEM/ConfCmn/. Example: "Foo" with "/Custom/Conf2/" becomes
        /// "/Custom/Conf2/Foo.cfg". It is called only from the branch of EncodeTheDataToDownload
        /// where the file list exists.
        /// </summary>
        private void BuildConfigDependantFiles(string confName)
        {
            foreach (KeyValuePair<string, string> pair in dictionaryOfFileNamesAndTheirVersion)
            {
                string key = pair.Key + ".cfg";
                string value = pair.Value;

                if (!key.Equals("PrdConfigPackCompat.cfg")
                    && !key.Equals("ComOption.cfg") && !key.Equals("EthernetEmbV2.cfg") && !key.Equals("EthernetEmb.cfg")
                    && !confCommonFiles.Contains(key)
                    && !key.Equals("CfgSafetyConfigurationVar.cfg")
                    && !key.Equals("CfgSafetyCustomVar.cfg")
                    && !key.Equals("PresetDataFileEncoder.cfg")
                    && !key.Equals("SecurityPolicyFileEncoderForProfinet.cfg")
                    && !key.Equals("SecurityPolicyFileEncoderForProfinetV2.cfg")
                    && !key.Equals("SecurityPolicyFileEncoder.cfg"))
                {
                    key = confName + key;
                }
                else
                {
                    if (confCommonFiles.Contains(key) && !key.Equals("CfgBaseNotFactVar.cfg") && confName.Contains("OEM"))
                    {
                        key = "/OEM/ConfCmn/" + key;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (!_dictionaryOfFileNameAndData.ContainsKey(key))
                {
                    // The full destination key is passed as the third argument, so the model can
                    // return content specific to that folder.
                    byte[] bytecollectionofData = deviceParameterModel?.GetFileContent(pair.Key, value, key);
                    if (bytecollectionofData != null)
                    {
                        _dictionaryOfFileNameAndData.Add(key, bytecollectionofData);
                    }
                }

            }
        }

        /// <summary>
        /// Returns true only for a RAM O1CT value of exactly "PNT"; any missing level gives false.
        /// </summary>
        private bool ProfinetModuleExist()
        {
            bool profinetModuleExist = false;

            IConfiguration ramConfiguration = deviceParameterModel?.GetConfiguration("RAM");
            if (ramConfiguration != null)
            {
                IParameter comOptionParam = ramConfiguration.GetParameter("O1CT");
                if (comOptionParam != null)
                {
                    IExtendedAttribute comCardValue = comOptionParam.GetAttribute("Value");
                    if (comCardValue != null && comCardValue.AsString() == "PNT")
                    {
                        profinetModuleExist = true;
                    }
                }
            }
            return profinetModuleExist;
        }

        private bool IsOptionModuleSupportsCAL()
        {
            // A missing brick, manager or attribute all give false through the null-conditional
            // chain.
            var isOptionSupportsCal = systemDeviceBrick?.ExtraDataParametersManager?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CalAttributes|ATB#IsCalOptionCardSupportsCal");
            return isOptionSupportsCal != null && isOptionSupportsCal.AsBoolean();
        }

        private string DowngradedMode()
        {
            string retString = string.Empty;
            if (systemDeviceBrick != null)
            {
                var downgradedmodeelement = systemDeviceBrick.ExtraDataParametersManager.GetElement(DOWNGRADEDMODEPATH) as IAttribute;
                if (downgradedmodeelement != null)
                {
                    downgradedModeAtt = downgradedmodeelement;
                }
                retString = downgradedModeAtt.AsString();
            }
            return retString;
        }
        /// <summary>
        /// Returns false when there is no system brick. A failed lookup falls back to the attribute
        /// cached on an earlier call, and with nothing cached the result is false.
        /// </summary>
        protected bool DowngradedCom()
        {
            bool retBool = false;
            if (systemDeviceBrick != null)
            {
                var downgradedElement = systemDeviceBrick.ExtraDataParametersManager.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
                if (downgradedElement != null)
                {
                    downgradedComAtt = downgradedElement;
                }
                retBool = downgradedComAtt != null && downgradedComAtt.AsBoolean();
            }
            return retBool;
        }

        #region protected overrides byte[] PreparePrmFileBody()
        /// <summary>
        /// Prepare parameter file body
        /// </summary>
        protected override byte[] PreparePrmFileBody()
        {
            // BeforeExecute must run first: it sets systemDeviceBrick and the file list that the
            // safety check and the encoding read.
            this.BeforeExecute();

            /*Checking if safety module exists*/
            if (!this.CheckIfSafetyModuleIsPresent())
            {
                /*Removing the safety module tokens*/
                this.RemoveSafetyModuleTokenExists();
            }

            /*Encoding the data to download in the dictionary of the file name with the containing data*/
            this.EncodeTheDataToDownload();

            // Null when packaging fails at any step.
            return this.PrePareConfPackageFile() ?? null;
        }
        #endregion

        internal bool IsShadowDrive()
        {
            // 0x4C.ToString() gives "76", so only a Drive_C1CT string of exactly "76" marks a
            // shadow drive.
            const ushort shadowDriveAtivCart = 0x4C;
            var c1ct = _deviceBrick?.ParametersManager?.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_C1CT")?.AsString();
            return c1ct == shadowDriveAtivCart.ToString() || c1ct == shadowDriveAtivCart.ToString();
        }
    }
}
