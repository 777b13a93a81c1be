/*
 * Imports a configuration package handed in as zip bytes and writes its contents into the device's
 * parameter models. The zip entries are read into a dictionary keyed by bare file name. When
 * exactly three entries are present, the one named Conf.pck is split into its embedded files and
 * the others are kept as they are. The compatibility file PrdConfigPackCompat.cfg drives the
 * topology: its data updates the topology panel, and the resulting identifiers select a product
 * reference, asking the user when several match. After ApplyTopology, each recognised file is
 * written through the first sub-device's parameter model between BeforeModuleLoad and
 * AfterModuleLoad, and a bool reports success.
 */
namespace OpalSystemServices.ImportExport
{
    using ParametersManager.Valorizations.Parameters;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Architecture;

    using CommonParametersManager;
    using OpalDtmKernelPanels.TopologyPanel;
    using OpalSystemServices.src.ImportExport;

    using RENLAVO.SysDev.Architecture;
    using ArchitectureLayer.Services;
    using CommonDtmShared.Protection;

    using System;
    using System.Collections.Generic;

    using System.Text;

    using System.IO;

    using Ionic.Zip;
    using System.Linq;
    using OpalSystemServices.Identification;

    /// <summary>
    /// Service to import a configuration package
    /// </summary>
    internal class SetDataFromImport : SynchronousService
    {
        #region Fields
        /// <summary>
        /// Set only when the service owner is a SystemDeviceBrick; the import reaches the kernel,
        /// topology panel and sub-devices through it.
        /// </summary>
        readonly SystemDeviceBrick _systemDevice;

        /// <summary>
        /// Entries of the uploaded zip keyed by their name with any folder prefix removed;
        /// UnZipTheConfPackageFile fills it and DecodeThePckAndCompatibilityFiles reads it, so the
        /// unzip must run first.
        /// </summary>
        Dictionary<string, byte[]> dictionaryOfUploadedFilesAndData;
        /// <summary>
        /// Final set of package files: keyed by their path inside Conf.pck, with leading '/' and
        /// NUL characters trimmed, or by zip name for the other entries. DoExecute maps these keys
        /// to parameter-model file names.
        /// </summary>
        Dictionary<string, byte[]> dictionaryOfFileNameAndData;
        /// <summary>
        /// Supported file details of the DeviceParameters model, keyed by file name; the value is
        /// the version handed back to SetFileContent. Once fetched it is kept for later calls on
        /// this instance.
        /// </summary>
        Dictionary<String, String> dictionaryOfFileNamesAndTheirVersion;

        private const String _DRIVE_SUPR_CMPT_MODE = "DRIVE_SUP";
        private const String _DRIVE_LESS_CMPT_MODE = "DRIVE_LESS";

        /// <summary>
        /// Created in BeforeModuleLoad and used afterwards to update the CusConfN state parameters
        /// of the sub-device.
        /// </summary>
        private CommonDtmShared.DriveFunctionsUtility UtilityClass;
        private const string VGPPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_VGP";
        private HelperTool helperTool;
        /// <summary>
        /// First sub-device of the system device, chosen in DoExecute after ApplyTopology; the
        /// field keeps its value between calls.
        /// </summary>
        private IDeviceBrick _deviceBrick;
        private List<string> confCommonFiles;
        /// <summary>
        /// Parameter manager port of _deviceBrick; it must be assigned before BeforeModuleLoad,
        /// which reads the model from it.
        /// </summary>
        IDtmParametersManagerPort _OpalParametersManagerPort;
        ParametersManager.Valorizations.Model.IModel deviceParameterModel;
        private CommonDtmShared.Protection.ProtectionOptions transferRights;
        private CommonDtmShared.Protection.ProtectionManager protectionManager;
        /// <summary>
        /// Byte offset where the device name starts in CfgHmiParamUserMenuCustomVar.cfg. PANCounter
        /// pairs are read from here, so a name without a zero byte needs at least 128 bytes of
        /// data.
        /// </summary>
        private const int PANIndex = 112;
        /// <summary>
        /// Number of two-byte PAN parameters, PAN0 to PAN7, that make up the device name.
        /// </summary>
        private const int PANCounter = 8;
        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
        private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";
        /// <summary>
        /// RAM configuration of the sub-device's DeviceParameters model; UpdateDeviceNameParameters
        /// sets it and UpdatePANIdToModel writes into it.
        /// </summary>
        private IConfiguration ramConfiguration;
        /// <summary>
        /// O1CT value compared in DoExecute; for it the size flag is set from the family, but EFW1
        /// is left alone, unlike for value 135.
        /// </summary>
        private const string _PROFV2_O1CT = "40";
        #endregion

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="serviceOwner"></param>
        public SetDataFromImport(IServiceOwner serviceOwner) : base("SetDataFromImport", serviceOwner)
        {
            // The owner is expected to be a SystemDeviceBrick; any other owner leaves
            // _systemDevice null and the helper is built with null.
            SystemDeviceBrick deviceBrick = serviceOwner as SystemDeviceBrick;
            if (deviceBrick != null)
            {
                _systemDevice = deviceBrick;
            }
            helperTool = new HelperTool(_systemDevice);
        }

        /// <summary>
        /// Take permission for writing to the editable data 
        /// </summary>
        private void BeforeModuleLoad()
        {
            // Recreated on each load, so it exists for the custom configuration state updates that
            // follow in DoExecute.
            UtilityClass = new CommonDtmShared.DriveFunctionsUtility();
            this.confCommonFiles = new List<string>();
            this.confCommonFiles.Add("CfgCommonNotFactVar.cfg");
            this.confCommonFiles.Add("CfgCommonPrm.cfg");
            this.confCommonFiles.Add("CfgParametersProtectionVar.cfg");
            this.confCommonFiles.Add("CfgHmiConfigurationsNameVar.cfg");
            this.confCommonFiles.Add("CfgBaseNotFactVar.cfg");
            // Supported file details are looked up only while none are cached from an earlier
            // call.
            if (_OpalParametersManagerPort != null && dictionaryOfFileNamesAndTheirVersion == null)
            {
                deviceParameterModel = _OpalParametersManagerPort.GetModel("DeviceParameters");
                if (deviceParameterModel != null)
                {
                    dictionaryOfFileNamesAndTheirVersion = deviceParameterModel.GetSupportedFileDetails();
                }
            }
            if (_OpalParametersManagerPort != null)
            {
                if (dictionaryOfFileNamesAndTheirVersion == null)
                {
                    deviceParameterModel = _OpalParametersManagerPort.GetModel("DeviceParameters");
                    if (deviceParameterModel != null)
                    {
                        dictionaryOfFileNamesAndTheirVersion = deviceParameterModel.GetSupportedFileDetails();
                    }
                }
                // Consistency checks stay off while files are written one by one, and
                // AfterModuleLoad turns them back on. Sub-modules get the same treatment through
                // their dependency-rule service.
                _OpalParametersManagerPort.DisableConsistency();
            }
            ExecuteDisableEnableConsistencyForSubModules("DisableDependency");
        }

        /// <summary>
        /// Return permission for writing to the editable data 
        /// </summary>
        private void AfterModuleLoad()
        {
            // Runs at the end of every DoExecute, even when the import stopped before
            // BeforeModuleLoad; if no port or sub-device has been assigned yet, it does nothing.
            if (_OpalParametersManagerPort != null)
            {
                _OpalParametersManagerPort.EnableConsistency();
            }
            ExecuteDisableEnableConsistencyForSubModules("EnableDependency");
        }

        /// <summary>
        /// Sends the given use case (DisableDependency or EnableDependency) to each sub-device of
        /// _deviceBrick that exposes DisableEnableDependencyRules. Sub-devices without that service
        /// are skipped, and a null or empty collection means no calls.
        /// </summary>
        private void ExecuteDisableEnableConsistencyForSubModules(String useCaseToExecute)
        {
            if (_deviceBrick != null && _deviceBrick.SubDevices != null && _deviceBrick.SubDevices.Count > 0)
            {
                foreach (IDeviceBrick deviceBrick in _deviceBrick.SubDevices.Values)
                {
                    if (deviceBrick.SynchronousServiceExists("DisableEnableDependencyRules"))
                    {
                        deviceBrick.ExecuteSynchronousDeviceService("DisableEnableDependencyRules", new object[] { useCaseToExecute });
                    }
                }
            }
        }

        /// <summary>
        /// CFG file reading
        /// </summary>
        /// <param name="arguments">byte[] confiFileData</param>
        /// <returns>true: if reading is successful, false: otherwise</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Stays false unless the compatibility file is present and non-empty and both the
            // supported-file details and the decoded files exist.
            var readSucceeded = false;
            byte[] confiFileData = null;
            if (arguments != null && (arguments.Length > 0))
            {
                confiFileData = arguments[0] as byte[];
                if (confiFileData != null && confiFileData.Length > 0)
                {
                    // Topology editing is opened before the package is read; ApplyTopology later
                    // commits what was set in the panel.
                    _systemDevice.PrepareForEditTopology(true);
                    // Order matters: unzipping fills the uploaded-file dictionary, which decoding
                    // turns into the per-file dictionary used below.
                    UnZipTheConfPackageFile(confiFileData);
                    this.DecodeThePckAndCompatibilityFiles();
                    if (dictionaryOfFileNameAndData != null)
                    {
                        if(dictionaryOfFileNameAndData.ContainsKey("PrdConfigPackCompat.cfg"))
                        {
                            byte[] PrdConfigPackCompat = dictionaryOfFileNameAndData["PrdConfigPackCompat.cfg"];
                            if (PrdConfigPackCompat != null && PrdConfigPackCompat.Length > 0)
                            {
                                // Setting reference which was configured while importing the configuration from .cfg file
                                // So setting the importedConfig reference as current device reference 
                                // based on the configured importedConfig, it will populate the complete topology panel
                                SetTopologyPM(PrdConfigPackCompat);
                                string ncv = string.Empty;
                                string calib = string.Empty;
                                string family = string.Empty;
                                string customVariant = string.Empty;
                                // These identifiers are read only after SetTopologyPM has pushed
                                // the imported compatibility data to the topology. Together they
                                // form the search key for matching references.
                                ncv = GetNecessaryCompatibilityDataComponents("NCV");
                                calib = GetNecessaryCompatibilityDataComponents("VCAL");
                                family = GetNecessaryCompatibilityDataComponents("Family");
                                customVariant = GetNecessaryCompatibilityDataComponents("CTVU");
                                Dictionary<String, ReferenceInfo> matchingReferences = new Dictionary<string, ReferenceInfo>();
                                // With firmware V1.6IEXX, the CAL policy flag is set to YES; a
                                // null helper skips both the check and the write.
                                if (helperTool?.GetAttributeValue("Firmware Version") == "V1.6IEXX")
                                {
                                    helperTool?.SetAttributeValue("IsCALPolicySupported", "YES", true);
                                }
                                ReferenceInfoCollectionSearch search = new ReferenceInfoCollectionSearch();
                                try
                                {
                                    // A failing search is ignored and leaves the empty dictionary,
                                    // so no reference is applied and the import continues with the
                                    // topology as set from the compatibility data.
                                    matchingReferences = search.PopulateReferences(_systemDevice.Kernel, ncv, family, calib, customVariant);
                                }
                                catch (Exception) { }

                                if (matchingReferences != null)
                                {
                                    // Exactly one match is applied straight to the topology panel;
                                    // several matches go to a selection dialog; no match leaves
                                    // the reference untouched.
                                    if (matchingReferences.Count == 1)
                                    {
                                        // For O1CT 135, EFW1 is set to 9 and IsSize45Device
                                        // becomes NO for the Standard family and YES for any other
                                        // family. O1CT 40 sets only IsSize45Device, in the same
                                        // way.
                                        string newO1CT = GetNecessaryCompatibilityDataComponents("O1CT");
                                        if ("135".Equals(newO1CT))
                                        {
                                            helperTool.SetAttributeValue("EFW1", 9, true);
                                            if (family == "Standard")
                                            {
                                                helperTool.SetAttributeValue("IsSize45Device", "NO", true);
                                            }
                                            else
                                            {
                                                helperTool.SetAttributeValue("IsSize45Device", "YES", true);
                                            }
                                        }
                                        else if (_PROFV2_O1CT.Equals(newO1CT))
                                        {
                                            if (family == "Standard")
                                            {
                                                helperTool.SetAttributeValue("IsSize45Device", "NO", true);
                                            }
                                            else
                                            {
                                                helperTool.SetAttributeValue("IsSize45Device", "YES", true);
                                            }
                                        }
                                        // updating attributes in the topology panel
                                        helperTool.SetAttributeValue(matchingReferences, true);
                                    }
                                    else if (matchingReferences.Count > 0 && _systemDevice != null)
                                    {
                                        // Same O1CT handling as in the single-match case, done
                                        // before the user picks a reference.
                                        if (matchingReferences.Count > 1)
                                        {
                                            string newO1CT = GetNecessaryCompatibilityDataComponents("O1CT");
                                            if ("135".Equals(newO1CT))
                                            {
                                                helperTool.SetAttributeValue("EFW1", 9, true);
                                                if (family == "Standard")
                                                {
                                                    helperTool.SetAttributeValue("IsSize45Device", "NO", true);
                                                }
                                                else
                                                {
                                                    helperTool.SetAttributeValue("IsSize45Device", "YES", true);
                                                }
                                            }
                                            else if (_PROFV2_O1CT.Equals(newO1CT))
                                            {
                                                if (family == "Standard")
                                                {
                                                    helperTool.SetAttributeValue("IsSize45Device", "NO", true);
                                                }
                                                else
                                                {
                                                    helperTool.SetAttributeValue("IsSize45Device", "YES", true);
                                                }
                                            }
                                        }
                                        SetEthernetOptionWithMulitipleChoiceOfReference(matchingReferences);
                                    }
                                }
                                // This Method will apply the changes in the TopologyPanel to the Device/Module Parameter Manager, So the Topology will be updated to new Topology
                                _systemDevice?.ApplyTopology(true);
                                // Only the first sub-device the enumeration yields is used; all
                                // file writes below and the later state and name updates go to it.
                                foreach (IDeviceBrick deviceBrick in _systemDevice.SubDevices.Values)
                                {
                                    _deviceBrick = deviceBrick;
                                    break;
                                }
                                _OpalParametersManagerPort = _deviceBrick.ParametersManager as IDtmParametersManagerPort;
                                // Needs _OpalParametersManagerPort to be set on the line before,
                                // since the model and the file details are taken from it.
                                BeforeModuleLoad();
                                if (dictionaryOfFileNamesAndTheirVersion != null && dictionaryOfFileNameAndData != null)
                                {
                                    // Each decoded file is mapped to confFileName, the location
                                    // passed to the model, and confRefFileName, the key into the
                                    // supported-file details. Files left with no mapping are
                                    // skipped.
                                    foreach (KeyValuePair<string, byte[]> entry in dictionaryOfFileNameAndData)
                                    {
                                        string confRefFileName = null;
                                        string confFileName = null;
                                        string FileName = entry.Key;
                                        if (FileName.Equals("PrdConfigPackCompat.cfg"))
                                        {
                                            confFileName = "PrdConfigPackCompat";
                                            confRefFileName = "PrdConfigPackCompat";
                                        }
                                        else if (FileName.Contains("SftyConfig.cfg"))
                                        {
                                            confRefFileName = confFileName = "CfgSafetyConfigurationVar";
                                        }
                                        else if (FileName.Contains("SftyCstm.cfg"))
                                        {
                                            confRefFileName = confFileName = "CfgSafetyCustomVar";
                                        }
                                        else
                                        {
                                            // Example: Custom/Conf2/CfgX.cfg splits into Custom,
                                            // Conf2 and CfgX.cfg, giving confFileName Custom/Conf2
                                            // and confRefFileName CfgX, and it also updates
                                            // CusConf2Value. Conf0 maps the same way but without
                                            // the state update.
                                            String[] results = FileName.Split('/');
                                            if (results[0].Equals("Custom") || results[0].Equals("OEM"))
                                            {
                                                if (results.Length == 3 && results[1].Contains("Conf"))
                                                {
                                                    confFileName = results[0] + "/" + results[1];
                                                    confRefFileName = results[2].Split('.')[0];
                                                    if (results[1] == "Conf1" || results[1] == "Conf2" || results[1] == "Conf3")
                                                    {
                                                        UtilityClass.UpdateDeviceStateParamOffline(_deviceBrick, "Cus" + results[1] + "Value");
                                                    }
                                                }
                                            }
                                            // Applying module files.
                                            if (results[0].Equals("Modules"))
                                            {
                                                // Module keys are matched by fixed segments. Third
                                                // segment 1, fourth ADV and sixth Config.eth map to
                                                // EthernetEmbV2. Third A, fourth ADV, fifth UAP0 and
                                                // sixth Config.eth map to ComOption.
                                                if (results.Length >= 6 && "1".Equals(results[2]) && "ADV".Equals(results[3]) && "Config.eth".Equals(results[5]))
                                                {
                                                    confRefFileName = confFileName = "EthernetEmbV2";
                                                }
                                                else if (results.Length >= 6 && "A".Equals(results[2]) && "ADV".Equals(results[3]) && "UAP0".Equals(results[4]) && "Config.eth".Equals(results[5]))
                                                {
                                                    confRefFileName = confFileName = "ComOption";
                                                }
                                            }
                                            else if (results.Length >= 5 && results[0].Equals("Security") && results[1].Equals("1") && results[2].Equals("ADV"))
                                            {
                                                confRefFileName = confFileName = "SecurityPolicyFileEncoder";
                                            }
                                            else if (results.Length >= 5 && results[0].Equals("Security") && results[1].Equals("A") && results[2].Equals("ADV") && results[3].Equals("UAP0"))
                                            {
                                                confRefFileName = confFileName = "SecurityPolicyFileEncoderAdvEthOption";
                                            }
                                            else if (results.Length >= 5 && results[0].Equals("Security"))
                                            {
                                                // PNT or PNT2, with second segment C or A, picks the
                                                // V2 encoder when the Profinet handler reports a V2
                                                // board and the other encoder otherwise. Other
                                                // values stay unmapped.
                                                if ("PNT".Equals(results[2]) || "PNT2".Equals(results[2]))
                                                {
                                                    ProfinetCompatibilityHandler profinetHandler = new ProfinetCompatibilityHandler(_systemDevice);
                                                    if ("C".Equals(results[1]) || "A".Equals(results[1]))
                                                    {
                                                        if (profinetHandler?.IsProfinetV2BoardUsed() == true)
                                                        {
                                                            confRefFileName = confFileName = "SecurityPolicyFileEncoderForProfinetV2";
                                                        }
                                                        else
                                                        {
                                                            confRefFileName = confFileName = "SecurityPolicyFileEncoderForProfinet";
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Written only when the reference name is a supported
                                        // file; the stored version and the ImportCFGFile use case
                                        // are passed along with the raw bytes.
                                        if (confRefFileName != null && dictionaryOfFileNamesAndTheirVersion.ContainsKey(confRefFileName))
                                        {
                                            // Update the file contents using setter method
                                            deviceParameterModel.SetFileContent(confRefFileName, dictionaryOfFileNamesAndTheirVersion[confRefFileName], entry.Value, confFileName, "ImportCFGFile");
                                        }
                                    }
                                    // Set once the loop has run, however many files were
                                    // recognised.
                                    readSucceeded = true;
                                }
                            }
                        }
                        // The device-name file is handled outside the compatibility branch, but it
                        // still needs a sub-device, which is only assigned when that branch ran in
                        // this or an earlier call.
                        if (_deviceBrick != null && dictionaryOfFileNameAndData != null && dictionaryOfFileNameAndData.ContainsKey("Custom/Conf0/CfgHmiParamUserMenuCustomVar.cfg"))
                        {
                            byte[] deviceNameData = dictionaryOfFileNameAndData["Custom/Conf0/CfgHmiParamUserMenuCustomVar.cfg"];
                            UpdateDeviceNameParameters(deviceNameData);
                        }
                        // A CfgCheckCompatNotFactVar.cfg under Conf1, Conf2 or Conf3 marks the
                        // matching CusConfNValue state. UtilityClass is null until
                        // BeforeModuleLoad has run once.
                        if (_deviceBrick != null && UtilityClass != null && dictionaryOfFileNameAndData != null && (dictionaryOfFileNameAndData.ContainsKey("Custom/Conf1/CfgCheckCompatNotFactVar.cfg")
                            || dictionaryOfFileNameAndData.ContainsKey("Custom/Conf2/CfgCheckCompatNotFactVar.cfg")
                            || dictionaryOfFileNameAndData.ContainsKey("Custom/Conf3/CfgCheckCompatNotFactVar.cfg")))
                        {
                            if (dictionaryOfFileNameAndData.ContainsKey("Custom/Conf1/CfgCheckCompatNotFactVar.cfg"))
                            {
                                UtilityClass.UpdateDeviceStateParamOffline(_deviceBrick, "CusConf1Value");
                            }
                            if (dictionaryOfFileNameAndData.ContainsKey("Custom/Conf2/CfgCheckCompatNotFactVar.cfg"))
                            {
                                UtilityClass.UpdateDeviceStateParamOffline(_deviceBrick, "CusConf2Value");
                            }
                            if (dictionaryOfFileNameAndData.ContainsKey("Custom/Conf3/CfgCheckCompatNotFactVar.cfg"))
                            {
                                UtilityClass.UpdateDeviceStateParamOffline(_deviceBrick, "CusConf3Value");
                            }
                        }
                    }
                }
            }
            // Consistency is restored on every path, including empty or missing input.
            AfterModuleLoad();
            return new object[] { readSucceeded };
        }

        /// <summary>
        /// Rebuilds the device name from eight byte pairs starting at PANIndex, high byte first.
        /// Each pair is written to PAN0 to PAN7, and its two characters are appended to the name.
        /// Example: bytes 0x41 0x42 fill twoByteArray as [0x42, 0x41], giving 0x4142 on a
        /// little-endian machine, and the string BA is appended reversed as AB.
        /// </summary>
        private void UpdateDeviceNameParameters(byte[] deviceNameData)
        {
            int startIndex = PANIndex;
            Boolean isByteArrayFilled = false;
            var deviceName = new StringBuilder();

            this.ramConfiguration = _deviceBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration("RAM");
            // Data too short for the index reads throws, and the catch below swallows it, leaving
            // the device name unchanged.
            try
            {
                var deviceDescription = (IAttribute)((DeviceBrick)_systemDevice).ExtraDataParametersManager.GetElement("MDL#Environment|CFG#ProjectInformation|ATB#DeviceName");
                /// Parse the PAN0 to PAN7 parameters and save the parameter value
                for (int k = 0; k < PANCounter; k++)
                {
                    var twoByteArray = new byte[2];
                    if (isByteArrayFilled)
                    {
                        startIndex = startIndex + 2;
                    }
                    else
                    {
                        // A zero byte ends the name: startIndex jumps to the next pair boundary,
                        // and every later pair is taken as zero without reading. A zero as the
                        // second byte keeps the first, so 0x41 0x00 gives 0x4100 and appends A
                        // followed by a NUL character.
                        for (int i = 1; i >= 0; i--)
                        {
                            if (deviceNameData[startIndex] == 0)
                            {
                                startIndex = startIndex + (i + 1);
                                isByteArrayFilled = true;
                                break;
                            }
                            twoByteArray[i] = deviceNameData[startIndex];
                            startIndex = startIndex + 1;
                        }
                    }
                    var twoByteToShort = BitConverter.ToUInt16(twoByteArray, 0);
                    if (this.ramConfiguration != null)
                    {
                        // PAN parameters are written pair by pair, so a failure part-way leaves
                        // the earlier ones changed.
                        UpdatePANIdToModel("PAN" + k, twoByteToShort);
                    }
                    var stringVal = Encoding.ASCII.GetString(twoByteArray);
                    for (int j = stringVal.Length - 1; j > -1; j--)
                    {
                        deviceName.Append(stringVal[j]);
                    }
                }
                if (deviceDescription != null)
                {
                    // The name also holds the characters of zero-filled pairs; it is written only
                    // if the DeviceName attribute exists in the extra data.
                    deviceDescription.ChangeFromString(this, deviceName.ToString(), true);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Writes the value only to a parameter that has both Value and editing attributes, and
        /// returns ChangeFrom's result. A missing configuration or parameter gives false.
        /// </summary>
        private bool UpdatePANIdToModel(string paramId, ushort paramValue)
        {
            bool result = false;
            if (this.ramConfiguration != null)
            {
                IParameter parameter = this.ramConfiguration.GetParameter(paramId);
                if (parameter != null && parameter.GetAttribute("Value") != null && parameter.GetAttribute("editing") != null)
                {
                    result = ((IAttribute)parameter.GetAttribute("Value")).ChangeFrom(this, paramValue, true);
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the reference-selection dialog with all candidates and the current firmware
        /// version. The chosen references are expected as the second element of the first returned
        /// object array. A null or empty result, a shorter array or another type leaves the
        /// topology reference unchanged.
        /// </summary>
        private void SetEthernetOptionWithMulitipleChoiceOfReference(Dictionary<string, ReferenceInfo> matchingReferences)
        {
            object[] selectedReferenceData = ((DeviceBrick)_systemDevice).FunctionManager.DisplayComplexDialogBoxNoBorder("SelectReferenceForImportDialog", new object[] { matchingReferences, helperTool.GetAttributeValue("Firmware Version") });
            /// Update the entered data to Table
            if (selectedReferenceData != null && selectedReferenceData.Length != 0)
            {
                if (((object[])selectedReferenceData[0]).Length > 1)
                {
                    matchingReferences = ((object[])selectedReferenceData[0])[1] as Dictionary<String, ReferenceInfo>;
                    if (matchingReferences != null)
                    {
                        helperTool.SetAttributeValue(matchingReferences, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the helper's current value for the given attribute name, such as NCV, VCAL,
        /// Family, CTVU or O1CT.
        /// </summary>
        private string GetNecessaryCompatibilityDataComponents(string sourceValue)
        {
            return helperTool.GetAttributeValue(sourceValue);
        }

        /// To get the Downgraded communication from here as the management of write relies on some other checks as well
        private bool DowngradedCom()
        {
            bool result = false;
            if (_systemDevice != null)
            {
                var element = ((DeviceBrick)_systemDevice).ExtraDataParametersManager.GetElement(DOWNGRADEDCOMPATH);
                IAttribute downgrade = element as IAttribute;
                if (downgrade != null)
                {
                    result = downgrade.AsBoolean();
                }
            }
            return result;
        }

        /// To get the Downgraded mode from here as the management of write relies on some other checks as well
        private string DowngradedMode()
        {
            string result = String.Empty;
            if (_systemDevice != null)
            {
                var element = ((DeviceBrick)_systemDevice).ExtraDataParametersManager.GetElement(DOWNGRADEDMODEPATH);
                IAttribute downgradedMode = element as IAttribute;
                if (downgradedMode != null)
                {
                    result = downgradedMode.AsString();
                }
            }
            return result;
        }

        /// <summary>
        /// Turns the raw compatibility bytes into 16-bit values and pushes them into the topology
        /// panel; with no helper, both calls are skipped.
        /// </summary>
        private void SetTopologyPM(byte[] importedCompatData)
        {            
            ushort[] parsedCompatData = helperTool?.ParseCompatData(importedCompatData);
            helperTool?.UpdateToplogyData(parsedCompatData);
        }

        /// <summary>
        /// Rebuilds the per-file dictionary; unless exactly three files were uploaded, it stays
        /// empty and nothing is imported.
        /// </summary>
        private void DecodeThePckAndCompatibilityFiles()
        {
            dictionaryOfFileNameAndData = new Dictionary<string, byte[]>();
            if (dictionaryOfUploadedFilesAndData != null && dictionaryOfUploadedFilesAndData.Count == 3)
            {
                foreach (KeyValuePair<string, byte[]> item in dictionaryOfUploadedFilesAndData)
                {
                    // Each Conf.pck record is one byte of name length, the ASCII name, a four-byte
                    // big-endian data length, then the data. Example: 03 'a' '/' 'b' 00 00 00 02
                    // followed by two bytes yields entry a/b holding those two bytes.
                    if (item.Key.Equals("Conf.pck"))
                    {
                        byte[] confPack = item.Value;
                        int start = 0;
                        while (start < confPack.Length)
                        {
                            Byte fileNameLengthBytes = confPack[start];
                            byte[] fileNameBytes = new byte[fileNameLengthBytes];
                            start = start + 1;
                            // Stops at a record whose name and length field do not fit in what
                            // remains; records already read are kept.
                            if (confPack.Length - start < fileNameLengthBytes + 4)
                            {
                                break;
                            }
                            Array.Copy(confPack, start, fileNameBytes, 0, fileNameBytes.Length);
                            String fileName = Encoding.ASCII.GetString(fileNameBytes);
                            start = start + fileNameLengthBytes;
                            byte[] fileLengthBytes = new byte[4];
                            /// Reverse to set the Big endian format
                            Array.Copy(confPack, start, fileLengthBytes, 0, fileLengthBytes.Length);
                            Array.Reverse(fileLengthBytes);
                            UInt32 fileLength = BitConverter.ToUInt32(fileLengthBytes, 0);
                            start = start + fileLengthBytes.Length;
                            // Stops when the declared data length runs past the buffer, which also
                            // keeps the int cast below in range.
                            if (fileLength > (UInt32)(confPack.Length - start))
                            {
                                break;
                            }
                            byte[] fileData = new byte[(int)fileLength];
                            Array.Copy(confPack, start, fileData, 0, fileData.Length);
                            start = start + fileData.Length;
                            // Padding NUL characters and a leading slash are removed, so keys
                            // match names such as Custom/Conf1/CfgCheckCompatNotFactVar.cfg used
                            // in DoExecute. A repeated name keeps its first data.
                            fileName = fileName.Trim((char)0x00);
                            fileName = fileName.TrimStart('/');
                            if (!dictionaryOfFileNameAndData.ContainsKey(fileName))
                            {
                                dictionaryOfFileNameAndData.Add(fileName, fileData);
                            }
                        }
                    }
                    else
                    {
                        // Files other than Conf.pck are kept under their zip name, with the first
                        // occurrence winning.
                        if (!dictionaryOfFileNameAndData.ContainsKey(item.Key))
                        {
                            dictionaryOfFileNameAndData.Add(item.Key, item.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads every non-directory zip entry into memory under its name after the last '/', so
        /// dir/Conf.pck is stored as Conf.pck, and a later entry with the same bare name is
        /// ignored.
        /// </summary>
        private void UnZipTheConfPackageFile(byte[] confPackageFileData)
        {
            using (ZipInputStream s = new ZipInputStream(new MemoryStream(confPackageFileData)))
            {
                dictionaryOfUploadedFilesAndData = new Dictionary<String, byte[]>();
                ZipEntry e;
                while ((e = s.GetNextEntry()) != null)
                {
                    if (e.IsDirectory == false && e.FileName != null)
                    {
                        Int32 index = e.FileName.LastIndexOf("/", StringComparison.Ordinal);
                        string fileName = e.FileName;
                        if (index != -1)
                        {
                            index = index + 1;
                            fileName = e.FileName.Substring(index, e.FileName.Length - index);
                        }
                        try
                        {
                            if (!dictionaryOfUploadedFilesAndData.ContainsKey(fileName))
                            {
                                byte[] bb = new byte[e.UncompressedSize];
                                int offset = 0;
                                int read;
                                // Loops because Read may return fewer bytes than requested; it
                                // stops at the entry's uncompressed size or at the end of data.
                                while (offset < bb.Length && (read = s.Read(bb, offset, bb.Length - offset)) > 0)
                                {
                                    offset += read;
                                }
                                dictionaryOfUploadedFilesAndData.Add(fileName, bb);
                            }
                        }
                        catch (Exception)
                        {
                            // Any read error ends the unzip and keeps the entries already read;
                            // decoding then goes ahead only if exactly three were read.
                            return;
                        }
                    }
                }
            }
        }
    }
}
