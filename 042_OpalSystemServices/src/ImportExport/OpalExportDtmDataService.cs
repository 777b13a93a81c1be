/*
 * Builds the file map for a device configuration export package. BeforeExecute gets the parameter
 * model from the first sub-device and copies the model's supported file names and their versions
 * into a map. DoExecute checks the minizip executable's checksum and drops the safety files when
 * no safety module is fitted. EncodeTheDataToDownload then turns each remaining entry into a path
 * in the package and fetches its bytes into dictionaryOfFileNameAndData, which
 * PrePareConfPackageFile packages. The maps, confCommonFiles, communicationCardExists and the
 * custom and OEM flags are base-class fields shared by these steps, so BeforeExecute has to run
 * before any encoding step; the public helpers call it themselves.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using RENLAVO.SysDev.Architecture;
using CommonDtmServices.ImportExport;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using OpalSystemServices.Identification;
using CommonParametersManager;
using CommonDtmShared;
using ParametersManager.Valorizations.Configurations;
using CommonDtmShared.Common;
using ParametersManager.Valorizations.Parameters;
using System.IO.Compression;
using DllCheckSumManager;
using Ionic.Zip;
using OpalChecksumManager;
using CommonDtmShared.FactorySettings;
using System.Windows.Forms;

namespace OpalSystemServices.ImportExport
{
    public class OpalExportDtmDataService : ExportDtmDataService
    {
        /// <summary>
        /// Attribute path in the root device's extra-data parameters, read in BeforeExecute. When
        /// the attribute exists and its value is not "Embeded", SecurityPolicyFileEncoder.cfg is
        /// left out of the export.
        /// </summary>
        private const string ETHERNET_TYPE = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
        private IAttribute ethernetTypeAtt;
        private IDeviceBrick deviceBrick;
        /// <summary>
        /// Service identifier
        /// </summary>
        public new const string serviceId = "OpalExportDtmDataService";
        /// <summary>
        /// The O3CT value that CheckIfCipSafetyModuleIsPresent accepts as a CIP safety module; with
        /// it, RemoveSafetyModuleTokenExists keeps CfgSafetyCustomVar.
        /// </summary>
        public const string CipSafetyO1CTValue = "142";
        private IDtmParametersManagerPort _parametersManagerPort;
        // Device topology
        private readonly SystemDeviceBrick _systemDevice;
        /// <summary>
        /// Threshold compared with the RAM VGP value. Below 13 the Profinet security policy goes
        /// under /Security/C/PNT/IOC/, and at 13 or above under /Security/A/PNT/IOC/.
        /// </summary>
        private const int ProfinetSecuritySupportFirmwareValue = 13;
        private ProfinetCompatibilityHandler _profinetCompatiblityHandler;
        /// <summary>
        /// Together with confCommonFiles, lists the files that BuildConfigDependantFiles does not
        /// copy into per-configuration folders.
        /// </summary>
        private List<string> _confFilesList;

        /// <summary>
        /// O3CT attribute path, read from the root device's parameters manager by both
        /// safety-module checks.
        /// </summary>
        private const string O3CTParamterPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_O3CT";
            

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">Architecture element owning the service</param>
        public OpalExportDtmDataService(IArchitectureElement serviceOwner)
            : base(serviceOwner)
        {
            // The Profinet handler and root device are set only when the owner is a
            // SystemDeviceBrick; otherwise those fields stay null.
            SystemDeviceBrick systemDevice = serviceOwner as SystemDeviceBrick;
            if (systemDevice != null)
            {
                _systemDevice = systemDevice;
                _profinetCompatiblityHandler = new ProfinetCompatibilityHandler(_systemDevice);
                // The root device supplies the O3CT, VGP and extra-data attributes read later in
                // this class.
                systemDeviceBrick = CommonExtensions.GetRootDevice((IDeviceBrick)_systemDevice);
            }
        }

        public override bool BeforeExecute()
        {
            // The parameters manager is resolved only once; the file list is reloaded as a copy on
            // every call, so entries that RemoveSafetyModuleTokenExists removes apply to one run only.
            if (_parametersManagerPort == null)
            {
                // The parameters manager is taken from the sub-device that GetRootDevice picks,
                // not from the root device found in the constructor.
                GetRootDevice();
                _parametersManagerPort = deviceBrick.ParametersManager as IDtmParametersManagerPort;
            }
            if (_parametersManagerPort != null)
            {
                deviceParameterModel = _parametersManagerPort.GetModel("DeviceParameters");
                if (deviceParameterModel != null)
                {
                    //prepare a dictionary with the file names and their versions
                    var supportedFileDetails = deviceParameterModel.GetSupportedFileDetails();
                    // When the model reports no supported files, the map is null and
                    // EncodeTheDataToDownload adds nothing to the package.
                    dictionaryOfFileNamesAndTheirVersion = supportedFileDetails != null ? new Dictionary<string, string>(supportedFileDetails) : null;
                }

            }
            // Refreshes the Profinet V2 module state before the export asks IsProfinetV2BoardUsed.
            _profinetCompatiblityHandler.UpdateProfinetV2Module();
            // Common files go to /Custom/ConfCmn/. For OEM configurations all of them except
            // CfgBaseNotFactVar.cfg are also copied to /OEM/ConfCmn/.
            confCommonFiles = new List<string> { "CfgCommonNotFactVar.cfg", "CfgCommonPrm.cfg", "CfgParametersProtectionVar.cfg", "CfgHmiConfigurationsNameVar.cfg", "CfgBaseNotFactVar.cfg" };
            _confFilesList = new List<string> { "PrdConfigPackCompat.cfg", "ComOption.cfg", "EthernetEmbV2.cfg", "EthernetEmb.cfg", "securityPolicy.cfg", "SecurityPolicyFileEncoderForProfinetV2.cfg", "SecurityPolicyFileEncoderForProfinet.cfg" };
                if (systemDeviceBrick != null && systemDeviceBrick.ExtraDataParametersManager != null)
                {
                    ethernetTypeAtt = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ETHERNET_TYPE);
                }
                // Has to come after the model is loaded above, because the flag is read from the
                // model's RAM configuration.
                UpdateCommunicationBoardExistsFlag();
                return base.BeforeExecute();
        }

        private void GetRootDevice()
        {
            // Takes the first value that SubDevices enumerates. If there are none, deviceBrick
            // keeps its earlier value.
            foreach (IDeviceBrick iDevicebrick in _systemDevice.SubDevices.Values)
            {
                deviceBrick = iDevicebrick;
                break;
            }
        }

        /// <summary>
        /// Refreshes the model and map, then returns CfgSafetyConfigurationVar version V1 read with
        /// "ExportCFG", or null when no model was found.
        /// </summary>
        public byte[] GetDeviceParameterSafetyConfiguration()
        {
            BeforeExecute();
            return deviceParameterModel?.GetFileContent("CfgSafetyConfigurationVar", "V1", "ExportCFG");
        }

        public bool CheckIfSafetyModuleIsPresent()
        {
            // Returns true only for O3CT "136" or "143". A missing attribute gives false.
            IAttribute o3Ct = systemDeviceBrick.ParametersManager.GetAttribute(O3CTParamterPath);
            if (o3Ct != null)
            {
                if (o3Ct.AsString().Equals("136") || o3Ct.AsString().Equals("143"))
                    return true;
            }
            return false;
        }

        public bool CheckIfCipSafetyModuleIsPresent()
        {
            // Uses null-conditional access, so a missing device, manager or attribute gives false
            // instead of an exception.
            IAttribute o3Ct = systemDeviceBrick?.ParametersManager?.GetAttribute(O3CTParamterPath);
            if (o3Ct != null)
            {
                if (o3Ct.AsString().Equals(CipSafetyO1CTValue))
                    return true;
            }
            return false;
        }

        public void RemoveSafetyModuleTokenExists()
        {
            BeforeExecute();
            // Works on the fresh copy loaded by BeforeExecute. Example: the map holds both safety
            // files and O3CT is "142", so only CfgSafetyCustomVar stays and is written later as
            // /Modules/Conf/C/SFTY/SftyCstm.cfg.
            if (dictionaryOfFileNamesAndTheirVersion.ContainsKey("CfgSafetyConfigurationVar") || dictionaryOfFileNamesAndTheirVersion.ContainsKey("CfgSafetyCustomVar"))
            {
                if(CheckIfCipSafetyModuleIsPresent())
                    dictionaryOfFileNamesAndTheirVersion.Remove("CfgSafetyConfigurationVar");
                else
                {
                    dictionaryOfFileNamesAndTheirVersion.Remove("CfgSafetyConfigurationVar");
                    dictionaryOfFileNamesAndTheirVersion.Remove("CfgSafetyCustomVar");
                }
            }
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            try
            {
                byte[] packageFileContent = null;
                string exeName = "minizip.exe";
                // The executable is looked up in the kernel's bin folder, and its checksum decides
                // whether the export runs.
                string tempPath = Path.Combine(kernel.GetFullAbsoluteBinPath(string.Empty), exeName);
                {
                    if (!string.IsNullOrEmpty(tempPath))
                    {
                        //Validate Checksum again
                        ValidateDllCheckSum check = new ValidateDllCheckSum();
                        // The export goes ahead only when the file matches one of
                        // PossibleExeHashKeys. Otherwise a warning is shown and the empty array at
                        // the end is returned.
                        if (check.ValidateChecksum(tempPath, OpalChecksumManager.OpalChecksumManager.PossibleExeHashKeys))
                        {
                            // The order matters. The map is reloaded, safety entries are removed
                            // before encoding walks the map, and packaging reads the data the
                            // encoding step filled.
                            BeforeExecute();
                            if (!CheckIfSafetyModuleIsPresent())
                                RemoveSafetyModuleTokenExists();
                            EncodeTheDataToDownload();
                            packageFileContent = PrePareConfPackageFile();
                            EndExecute();
                            return new object[] { packageFileContent };
                        }
                        else
                        {
                            MessageBox.Show(CommonDtmShared.Common.Utilities.Checksum_Validation_Warning_Message, CommonDtmShared.Common.Utilities.Warning_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                MessageBox.Show(ex.Message, CommonDtmShared.Common.Utilities.Warning_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached after a failed checksum or an exception, so callers get an empty array,
            // never null.
            return new object[] { };
        }

        /// <summary>
        /// Fills one per-configuration folder. Example: confName "/Custom/Conf1/" and key
        /// CfgSafetyCustomVar, which is in neither list, give
        /// "/Custom/Conf1/CfgSafetyCustomVar.cfg". Listed files are skipped, except common files
        /// for a confName containing "OEM".
        /// </summary>
        protected override void BuildConfigDependantFiles(string confName)
        {
            foreach (var fileNameAndTheirVersion in dictionaryOfFileNamesAndTheirVersion)
            {
                string fileName = fileNameAndTheirVersion.Key + ".cfg";
                string version = fileNameAndTheirVersion.Value;

                if (!confCommonFiles.Contains(fileName) && !_confFilesList.Contains(fileName))
                {
                    fileName = confName + fileName;
                }
                else if (confCommonFiles.Contains(fileName) && !"CfgBaseNotFactVar.cfg".Equals(fileName)
                         && confName.Contains("OEM"))
                {
                    fileName = "/OEM/ConfCmn/" + fileName;
                }
                else
                {
                    continue;
                }

                // Keeps the first data written to a path and stops Add from throwing on a
                // duplicate key.
                if (!dictionaryOfFileNameAndData.ContainsKey(fileName))
                {
                    // Passes the target path as the third argument, while the Conf0 pass in
                    // EncodeTheDataToDownload passes "" or "ExportCFGSafety".
                    byte[] fileData = deviceParameterModel?.GetFileContent(fileNameAndTheirVersion.Key, version, fileName);
                    if (fileData != null)
                    {
                        dictionaryOfFileNameAndData.Add(fileName, fileData);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the path-to-bytes map. It reads the factory-settings mode and
        /// custom-configuration flags from deviceBrick, maps each supported file to a package path,
        /// then adds the Consistent.log markers, per-configuration copies, CfgBaseNotFactVar and
        /// the manifest.
        /// </summary>
        protected override void EncodeTheDataToDownload()
        {
            // Two-byte content written as every Consistent.log in the package.
            byte[] tempConsistent = { (byte)0x00, (byte)0x0F };

            if (dictionaryOfFileNameAndData == null)
            {
                dictionaryOfFileNameAndData = new Dictionary<string, byte[]>();
            }
            else
            {
                // Clearing is needed because the fixed entries added later with Add would throw on
                // a second export by the same instance.
                dictionaryOfFileNameAndData.Clear();
            }

            var instance = new DriveFunctionsUtility();
            //Populate Factory Settings Mode
            var mode = instance.GetFactorySettingsModeFromCgty(deviceBrick as DeviceBrick);
            IsCustomConf1Exists = instance.ReadDeviceStateParamOffline(deviceBrick, "CusConf1Value");
            IsCustomConf2Exists = instance.ReadDeviceStateParamOffline(deviceBrick, "CusConf2Value");
            IsCustomConf3Exists = instance.ReadDeviceStateParamOffline(deviceBrick, "CusConf3Value");
            // This method only sets IsOemMode to true and never back to false.
            if (mode == FactorySettingsOptions.FactorySettingsMode.OEMMode)
            {
                IsOemMode = true;
            }
            if (dictionaryOfFileNamesAndTheirVersion != null)
            {

                //Iterate over the list of file names and written to the .dtm file
                foreach (var fileNameAndTheirVersion in dictionaryOfFileNamesAndTheirVersion)
                {
                    string fileName = fileNameAndTheirVersion.Key + ".cfg";
                    string version = fileNameAndTheirVersion.Value;
                    string originalFileName = fileNameAndTheirVersion.Key;

                    // Only the first matching branch applies. Anything left unmatched lands in
                    // /Custom/Conf0/ unless it is PrdConfigPackCompat.cfg.
                    if (confCommonFiles.Contains(fileName))
                    {
                        fileName = "/Custom/ConfCmn/" + fileName;
                    }
                    else if (fileName.Equals("EthernetEmb.cfg") || fileName.Equals("EthernetEmbV2.cfg"))
                    {
                        // Both Ethernet entries map to this same /Modules path, so at most one of
                        // them is written.
                        string modulePath = instance.GetFilePathForEthernet(deviceBrick, "Ethernet_Embedded_File_Path");
                        fileName = "/Modules" + modulePath;
                        // In normal mode, VGP "0" keeps EthernetEmb and skips V2, and any other
                        // VGP keeps V2 and skips EthernetEmb. With no VGP both stay, and the later
                        // one is dropped by the ContainsKey check.
                        if (!DowngradedCom())
                        {
                            IAttribute vgp = systemDeviceBrick.ParametersManager.GetAttribute(
                            "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_VGP");
                            if (vgp != null)
                            {
                                if (vgp.AsString().Equals("0"))
                                {
                                    if (originalFileName.Equals("EthernetEmbV2"))
                                        continue;
                                }
                                else if (originalFileName.Equals("EthernetEmb"))
                                    continue;
                            }

                        }
                        else
                        {
                            // In downgraded mode, content is read from EthernetEmb for DRIVE_LESS
                            // or EthernetEmbV2 for DRIVE_SUP, whichever entry comes first. Any
                            // other mode keeps the entry's own name.
                            switch (DowngradedMode())
                            {
                                case "DRIVE_LESS":
                                    originalFileName = "EthernetEmb";
                                    break;
                                case "DRIVE_SUP":
                                    originalFileName = "EthernetEmbV2";
                                    break;
                            }
                        }
                    }
                    else if (fileName.Equals("ComOption.cfg") && communicationCardExists)
                    {
                        string modulePath = instance.GetFilePathForEthernet(deviceBrick, "Ethernet_Option_File_Path");
                        fileName = "/Modules" + modulePath;
                    }
                    else if (fileName.Equals("CfgSafetyConfigurationVar.cfg"))
                    {
                        fileName = "/Modules/Conf/C/SFTY/SftyConfig.cfg";
                    }
                    else if (fileName.Equals("CfgSafetyCustomVar.cfg"))
                    {
                        fileName = "/Modules/Conf/C/SFTY/SftyCstm.cfg";
                    }
                    else if (fileName.Equals("SecurityPolicyFileEncoder.cfg"))
                    {
                        // A missing Ethernet type attribute keeps the file. Only a present value
                        // other than "Embeded" skips it.
                        if (ethernetTypeAtt != null && !(ethernetTypeAtt.AsString().Equals("Embeded")))
                            continue;
                        fileName = "/Security/1/ADV/IPCL/securityPolicy.cfg";
                    }
                    else if (fileName.Equals("SecurityPolicyFileEncoderAdvEthOption.cfg") && communicationCardExists)
                    {
                        fileName = "/Security/A/ADV/UAP0/securityPolicy.cfg";
                    }
                    else if (fileName.Equals("SecurityPolicyFileEncoderForProfinet.cfg"))
                    {
                        if (_profinetCompatiblityHandler != null)
                        {
                            // Skipped when there is no Profinet module, the option card lacks CAL
                            // support, or the V2 board is in use. With no handler, none of these
                            // checks run.
                            if (!_profinetCompatiblityHandler.ProfinetModuleExist() || !IsOptionModuleSupportsCAL() || _profinetCompatiblityHandler.IsProfinetV2BoardUsed())
                                continue;
                        }

                        if (deviceParameterModel != null)
                        {
                            // Example: VGP 12 gives /Security/C/PNT/IOC/securityPolicy.cfg, while
                            // 13 or more gives the /Security/A/ path. With no model or a null
                            // value, the name stays at the package root.
                            object value = deviceParameterModel.GetConfiguration("RAM").GetParameter("VGP").GetAttribute("Value").AsObject();
                            if (value != null)
                            {
                                if (Convert.ToInt32(value) < ProfinetSecuritySupportFirmwareValue)
                                {
                                    fileName = "/Security/C/PNT/IOC/securityPolicy.cfg";
                                }
                                else
                                {
                                    fileName = "/Security/A/PNT/IOC/securityPolicy.cfg";
                                }
                            }
                        }
                    }
                    else if (fileName.Equals("SecurityPolicyFileEncoderForProfinetV2.cfg"))
                    {
                        // Same path as the firmware 13+ Profinet policy, so whichever entry comes
                        // first is the one written.
                        fileName = "/Security/A/PNT/IOC/securityPolicy.cfg";
                    }
                    else if (!fileName.Equals("PrdConfigPackCompat.cfg"))
                    {
                        fileName = "/Custom/Conf0/" + fileName;
                    }
                    if (!dictionaryOfFileNameAndData.ContainsKey(fileName))
                    {
                        byte[] fileData;
                        // The safety files are read in "ExportCFGSafety" mode and all other files
                        // with an empty mode. Content always comes from originalFileName, which
                        // may have been swapped for the Ethernet files.
                        if (fileName.Contains("SftyConfig") || fileName.Contains("SftyCstm"))
                        {
                            fileData = deviceParameterModel?.GetFileContent(originalFileName, version, "ExportCFGSafety");
                        }
                        else
                        {
                            fileData = deviceParameterModel?.GetFileContent(originalFileName, version, "");
                        }
                        
                        if (fileData != null)
                        {
                            dictionaryOfFileNameAndData.Add(fileName, fileData);
                        }
                    }
                }
                //Anyway Add consistent log file
                dictionaryOfFileNameAndData.Add("/Custom/Conf0/Consistent.log", tempConsistent);

                // Each custom configuration flag adds its own folder copies followed by its own
                // marker.
                if (IsCustomConf1Exists)
                {
                    BuildConfigDependantFiles("/Custom/Conf1/");
                    dictionaryOfFileNameAndData.Add("/Custom/Conf1/Consistent.log", tempConsistent);
                }
                if (IsCustomConf2Exists)
                {
                    BuildConfigDependantFiles("/Custom/Conf2/");
                    dictionaryOfFileNameAndData.Add("/Custom/Conf2/Consistent.log", tempConsistent);
                }
                if (IsCustomConf3Exists)
                {
                    BuildConfigDependantFiles("/Custom/Conf3/");
                    dictionaryOfFileNameAndData.Add("/Custom/Conf3/Consistent.log", tempConsistent);
                }
                if (IsOemMode)
                {
                    BuildConfigDependantFiles("/OEM/Conf0/");
                    dictionaryOfFileNameAndData.Add("/OEM/Conf0/Consistent.log", tempConsistent);
                    // Written under /Common/, separate from the /Custom/ConfCmn/ copy. The OEM and
                    // non-OEM byte sequences differ only in their last five bytes.
                    dictionaryOfFileNameAndData.Add("/Common/CfgBaseNotFactVar.cfg", new byte[] { 0x00, 0x01, 0x07, 0x10, 0x00, 0x03, 0x00, 0x01, 0x0A, 0x12, 0xB6, 0xD9, 0xC1 });
                }
                else
                {
                    dictionaryOfFileNameAndData.Add("/Common/CfgBaseNotFactVar.cfg", new byte[] { 0x00, 0x01, 0x07, 0x10, 0x00, 0x03, 0x00, 0x01, 0x00, 0x3D, 0x3C, 0x0F, 0x17 });
                }
                // The manifest comes from the resources of CommonDtmServices and sits at the
                // package root.
                byte[] tempFileData = CommonDtmServices.Properties.Resources.MANIFEST;
                dictionaryOfFileNameAndData.Add("MANIFEST.MF", tempFileData);

            }

        }

        private bool IsOptionModuleSupportsCAL()
        {
            IAttribute isCalOptionCardSupportsCal = systemDeviceBrick?.ExtraDataParametersManager?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CalAttributes|ATB#IsCalOptionCardSupportsCal");
            // A missing device, manager or attribute counts as no CAL support.
            return (isCalOptionCardSupportsCal != null) ? isCalOptionCardSupportsCal.AsBoolean() : false;
        }

        private void UpdateCommunicationBoardExistsFlag()
        {
            if(deviceParameterModel !=null)
            {
                IConfiguration ram = deviceParameterModel.GetConfiguration("RAM");
                if (ram != null)
                {
                    IParameter o1ct = ram.GetParameter("O1CT");
                    if (o1ct != null)
                    {
                        IExtendedAttribute attribute = o1ct.GetAttribute("Value");
                        if (attribute != null)
                        {
                            // Matches "ADV" in any letter case. If the model, RAM configuration,
                            // O1CT or its Value is missing, the flag keeps its previous value.
                            if (String.Equals(attribute.AsString(), "ADV", StringComparison.InvariantCultureIgnoreCase))
                            {
                                communicationCardExists = true;
                            }
                            else
                            {
                                communicationCardExists = false;
                            }
                        }
                        
                    }
                }
            }
        }
    }
}
