/*
 * Checks that a connected drive matches what this software supports, in three steps that DoExecute
 * runs in order: the device type read from the drive, the product reference looked up in a binary
 * reference configuration file, and the firmware version compared with a supported list. Each step
 * reads from the drive through the owner's protocols manager, mostly with the ReadObjects
 * communication service, and DoExecute stops at the first step that returns false. The
 * recovery-mode flag read at the start of DoExecute is shared state that lets type and reference
 * mismatches pass, in which case a spare-part management attribute in the extra data parameter
 * model is set instead. The firmware step can ask the user through a dialog and, on acceptance,
 * sets a forward compatibility attribute in that same model.
 */
using RENLAVO.SysDev.Architecture;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace OpalSystemServices.Identification
{
    using DriveTransportServices.DriveTransportTypes;
    using OpalDtmKernelPanels.TopologyPanel;
    using OpalSystemServices.Properties;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using System.Runtime.Serialization.Formatters.Binary;
    using DefaultServiceAttribute = ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute;

    [DefaultService(true)]
    class CheckPhysicalReference : SynchronousService
    {
        private IdentificationTools identificationTools;
        /// <summary>
        /// Matched against the type string built in TestType; the pattern has no anchors, so a
        /// string passes if it contains the literal prefix anywhere.
        /// </summary>
        private Regex regularExpForDeviceType;
        /// <summary>
        /// Relative data path, resolved in CheckForReferenceCompatibility either by extraction from
        /// the zipped data folder or as a full absolute path.
        /// </summary>
        private const string _ReferenceFilterConfigurationFilePath = @"data\TopologyFiles\ReferenceFilterConfiguration";
        private const string ServiceId = "CheckPhysicalReference";
        private const string ReadObjectsActionID = "ReadObjects";
        private readonly IDeviceBrick _deviceBrick;
        private readonly SystemDeviceBrick systemDevice;
        private IParametersManagerPort _parametersManager;
        /// <summary>
        /// Element id of the extra data parameter model, looked up through the kernel in
        /// TestFirmware and UpdateSparePartManagement.
        /// </summary>
        private const string EXTRADATAPM = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Only the presence of this attribute is used: when it is null the supported-firmware
        /// comparison is skipped and the firmware passes.
        /// </summary>
        private const string SUPPORTED_FIRMWARE = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues";
        private const string ForwardCompatibility = "MDL#Environment|CFG#DeviceStates|PRM#ForwardCompatibility|ATB#value";
        private const string ServiceSparepartManagementPath = "MDL#Environment|CFG#DeviceStates|PRM#IsServiceSparepartManagement|ATB#value";
        /// <summary>
        /// Set on each DoExecute call from the recovery mode attribute; it keeps its previous value
        /// when the system device or its extra data manager is missing.
        /// </summary>
        bool _isDtrModeEnabled = false;

        /// <summary>
        /// Constructor of the identification service
        /// </summary>
        /// <param name="serviceOwner">device owning the service</param>
        public CheckPhysicalReference(IDeviceBrick serviceOwner)
            : base(ServiceId, (IServiceOwner)serviceOwner)
        {
            this._deviceBrick = serviceOwner;
            this.regularExpForDeviceType = new Regex("ATV3.*");
            this.identificationTools = new IdentificationTools(this._deviceBrick);
            // Null when the owner is not a SystemDeviceBrick; then no recovery flag is read, no
            // firmware dialog can be shown and the parameters manager field stays null.
            this.systemDevice = serviceOwner as SystemDeviceBrick;
            this._parametersManager = systemDevice?.ParametersManager;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            if (this.systemDevice?.ExtraDataParametersManager != null)
            {
                _isDtrModeEnabled = this.systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#DeviceRecoveryMode").AsBoolean();
            }
            
            // Stays true when there is no protocols manager or no active protocol, so a device
            // that cannot be reached passes without any check.
            bool result = true;

            if (this._deviceBrick.ProtocolsManager is not null
                && this._deviceBrick.ProtocolsManager.GetActiveProtocol() is not null)
            {

                //Connenct 
                this._deviceBrick.ProtocolsManager.Connect();

                try
                {
                    // Reference and firmware are only read after the type check succeeds, and the
                    // first false skips the remaining steps.
                    result = TestType();

                    if (result)
                    {
                        result = TestReference();
                    }

                    if (result)
                    {
                        result = TestFirmware();
                    }
                }
                finally
                {
                    //disconnect  
                    this._deviceBrick.ProtocolsManager.Disconnect();
                }

            }

            // Callers get a single-element array holding the combined boolean.
            return new object[] { result };
        }

        /// <summary>
        /// Returns false only when the drive firmware is not in the supported list and the user
        /// does not answer YES to the upward-compatibility dialog. A failed read, an unexpected
        /// reply shape or an empty supported list passes.
        /// </summary>
        private bool TestFirmware()
        {
            string version = string.Empty;
            bool result = true;
            string driveFirmwareVersion = string.Empty;
            // Two objects are requested, so the reply must carry exactly two results; only the
            // first is decoded, as the version text.
            object[] @params = new object[] { (ushort)2, (ushort)0x87 };
            object[] resultArray = this._deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, @params);
            if (resultArray != null && resultArray.Length == 2 && resultArray[0] is bool && resultArray[1] is ReadObjectResult[])
            {
                ReadObjectResult[] values = (ReadObjectResult[])resultArray[1];
                if (values != null && values.Length == 2)
                {
                    if (values[0].value is not null && values[0].value.Length != 0)
                    {
                        version = Encoding.ASCII.GetString(values[0].value);
                    }
                    List<string> listFirmwareVersion = identificationTools.GetSupportedFirmwareList();
                    IAttribute attribute = this._deviceBrick.ParametersManager.GetAttribute(SUPPORTED_FIRMWARE);
                    // The raw text is reshaped into the same form as the supported list, for
                    // example "0123" becomes "V1.23IEXX".
                    driveFirmwareVersion = BuildFirmwareVersion(version);
                    string targetVersion = string.Empty;
                    if (attribute != null
                        && listFirmwareVersion != null && listFirmwareVersion.Count > 0)
                    {
                        // After sorting, the last entry is the greatest string under the default
                        // string comparison, and it is offered as the target version.
                        listFirmwareVersion.Sort();
                        // With no system device or function manager, no dialog can be shown and an
                        // unsupported version is accepted.
                        if (!listFirmwareVersion.Contains(driveFirmwareVersion) && this.systemDevice?.FunctionManager is not null)
                        {
                            targetVersion = listFirmwareVersion[listFirmwareVersion.Count - 1];
                            object[] resultUpDialog = this.systemDevice.FunctionManager.DisplayComplexDialogBoxNoBorder("UpwardCompatibility",Resources.MessageDriveFirmware, driveFirmwareVersion, targetVersion);
                            // Only a reply with at least two entries whose first is YES accepts; a
                            // null or short reply, or any other button, makes the check fail.
                            if (resultUpDialog != null && resultUpDialog.Length > 1 && (GUILibraryInterfaces.DialogBox.DialogBoxResult)resultUpDialog[0] == GUILibraryInterfaces.DialogBox.DialogBoxResult.YES)
                            {
                                // The extra data model is looked up through the kernel's elements
                                // provider; if it or the attribute is missing, acceptance still
                                // succeeds without setting the flag.
                                IParametersManagerPort parametersManagerPort = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM);
                                IAttribute forwardCompatibilityAtt = parametersManagerPort?.GetElement(ForwardCompatibility) as IAttribute;
                                if (forwardCompatibilityAtt is not null)
                                {
                                    forwardCompatibilityAtt?.ChangeFrom(this, true, true);
                                }
                                driveFirmwareVersion = listFirmwareVersion[listFirmwareVersion.Count - 1];
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// check product reference 
        /// </summary>
        /// <returns></returns>
        bool TestReference()
        {
            string produtReference = string.Empty;
            // Object 1 alone is requested; a reply that is not exactly one non-empty value leaves
            // the reference empty, which then matches only an empty reference in the file.
            object[] @params = new object[] { (ushort)1 };
            object[] @result = this._deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, @params);
            if (@result != null && @result.Length == 2 && @result[0] is bool && @result[1] is ReadObjectResult[])
            {
                ReadObjectResult[] values = (ReadObjectResult[])@result[1];
                if (values != null && values.Length == 1 && values[0].value is not null && values[0].value.Length != 0)
                {
                    produtReference = Encoding.ASCII.GetString(values[0].value);
                }
            }
            bool isCompatible = CheckForReferenceCompatibility(produtReference);
            // An unknown reference is reported unless recovery mode is on, and is flagged for
            // spare-part management, but it never blocks: this method returns true whenever it
            // returns.
            if (!isCompatible)
            {
                if (!_isDtrModeEnabled)
                    this.kernel.ServicesManager.NotifyError(ErrorLevel.ERROR, string.Format(Resources.REF_UNKNOWN_IDENTIFICATION_PARAMETERS, produtReference));
                UpdateSparePartManagement();
                isCompatible = true;
            }
            return isCompatible;
        }
        /// <summary>
        /// Composition of data reference configuration that are sorted by families and PRs 
        /// </summary>
        /// <param name="produtReference">product reference</param>
        bool CheckForReferenceCompatibility(string produtReference)
        {
            // Without a kernel no file is read and the reference counts as unknown.
            if (this.kernel is not null)
            {
                string configFilePath;
                if (this.kernel is not null && this.kernel.FilesManager.DataFolderZipped)
                {
                    // When the data folder is zipped the file is first extracted and the first
                    // returned path is used.
                    configFilePath = this.kernel.FilesManager.ExtractFileToIsoLatedStorage(_ReferenceFilterConfigurationFilePath)[0];
                }
                else
                {
                    configFilePath = this.kernel.GetFullAbsoluteDataPath(null, _ReferenceFilterConfigurationFilePath);
                }
                // The file is opened read-only with shared read; a missing file or a failed
                // deserialization throws out of this method and on through TestReference and
                // DoExecute, since neither catches it.
                using (Stream stream = File.Open(configFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    FamilyFirmwareReferenceInfoCollection familyFirmwareCfgFromFile = bf.Deserialize(stream) as FamilyFirmwareReferenceInfoCollection;
                    if (familyFirmwareCfgFromFile is not null)
                    {
                        // Families are scanned in file order and the first exact, case-sensitive
                        // match ends the search; null families and null entries are skipped.
                        foreach (FamilyFirmWareReferenceInfo item in familyFirmwareCfgFromFile.FamilyFirmWareReferenceInfoCollObj)
                        {
                            if (item is not null)
                            {
                                foreach (ReferenceInfo refInfo in item.ReferenceInfoCollection)
                                {
                                    if (refInfo is not null && refInfo.Reference == produtReference)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A leading zero in the first and third characters is dropped, a dot follows the second
        /// and a fixed suffix is appended, so "1204" gives "V12.4IEXX". A string of three
        /// characters or fewer gives just "V", and characters after the fourth are ignored.
        /// </summary>
        private string BuildFirmwareVersion(string version)
        {
            var driveFirmwareVersion = new StringBuilder("V");
            if (version is not null && version.Length > 3)
            {
                if ('0' != version[0])
                {
                    driveFirmwareVersion.Append(version[0]);
                }
                driveFirmwareVersion.Append(version[1]).Append(".");
                if ('0' != version[2])
                {
                    driveFirmwareVersion.Append(version[2]);
                }
                driveFirmwareVersion.Append(version[3]).Append("IE").Append("XX");
            }
            return driveFirmwareVersion.ToString();
        }

        /// <summary>
        /// check product type
        /// </summary>
        /// <returns>boolean</returns>
        bool TestType()
        {
            string prodRef = string.Empty;
            // Stays null when no active protocol is available, which leaves the type string empty
            // so the final match fails.
            ushort[] values = null;
            try
            {
                if (this._deviceBrick.ProtocolsManager is not null
                    && this._deviceBrick.ProtocolsManager.GetActiveProtocol() is not null)
                {
                    //Connenct 
                    this._deviceBrick.ProtocolsManager.Connect();
                    values = identificationTools.GetDriveCompatibilityDatas();
                }
                //build drive configuration. values[1] == position of CMD
                if (values is not null)
                {
                    // Fewer than four words leave the type string empty.
                    if (values is not null && values.Length > 3)
                    {
                        // Only the first two words form the type; each is written as uppercase hex
                        // and decoded two digits per character, so 0x4142 becomes "AB".
                        for (ushort indexValues = 0; indexValues < 2; indexValues++)
                        {
                            prodRef += ConvertHexStringToString(values[indexValues].ToString("X"));
                        }

                    }
                }
                // In recovery mode a type mismatch passes after flagging spare-part management;
                // without it, a mismatch reaches the final match and returns false with no error
                // notified.
                if (_isDtrModeEnabled && !regularExpForDeviceType.IsMatch(prodRef))
                {
                    UpdateSparePartManagement();
                    return true;
                }
            }
            catch
            {
                // Any exception while reading or decoding passes in recovery mode; otherwise
                // REF_UNREADABLE is reported and the check fails.
                if(_isDtrModeEnabled)
                {
                    UpdateSparePartManagement();
                    return true;
                }
                this.kernel.ServicesManager.NotifyError(ErrorLevel.ERROR, Resources.REF_UNREADABLE);
                return false;
            }
            finally
            {
                if (this._deviceBrick.ProtocolsManager is not null
                    && this._deviceBrick.ProtocolsManager.GetActiveProtocol() is not null)
                {
                    //disconnect  
                    this._deviceBrick.ProtocolsManager.Disconnect();
                }
            }
            return regularExpForDeviceType.IsMatch(prodRef);
        }

        /// <summary>
        /// Sets the IsServiceSparepartManagement attribute in the extra data model through
        /// ChangeFrom with this service as source; nothing happens when the model or the attribute
        /// cannot be found.
        /// </summary>
        private void UpdateSparePartManagement()
        {
            IParametersManagerPort parametersManagerPort = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM);
            if (parametersManagerPort is not null)
            {
                IAttribute serviceSparepartManagement = parametersManagerPort?.GetElement(ServiceSparepartManagementPath) as IAttribute;
                if (serviceSparepartManagement is not null)
                {
                    serviceSparepartManagement?.ChangeFrom(this, true, true);
                }
            }
        }

        /// <summary>
        /// Convert hex value to a sting variable 
        /// </summary>
        /// <param name="hexStr">hexStr</param>
        /// <returns>string</returns>
        private string ConvertHexStringToString(string hexStr)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Empty);
            // Consumes two hex digits per pass and turns each pair into one character code, for
            // example "4142" becomes "AB".
            while (hexStr.Length > 0)
            {
                // A hex string with an odd digit count throws on its last pair; in TestType that
                // exception lands in the catch block.
                sb.Append(Convert.ToChar(Convert.ToUInt32(hexStr.Substring(0, 2), 16)).ToString());
                hexStr = hexStr.Substring(2, hexStr.Length - 2);
            }
            return sb.ToString();
        }
    }
}
