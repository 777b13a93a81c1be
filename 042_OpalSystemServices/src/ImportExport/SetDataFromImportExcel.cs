/*
 * Imports a drive configuration from a byte buffer built from a spreadsheet export. A header gives
 * how many data lengths follow, each stored as a length-prefixed ASCII decimal. The first data
 * block holds pipe-separated card, channel and three option names; the second holds the
 * configuration text. The card name selects a reference and the channel gives the firmware version
 * in the topology panel, and the option names go into option slots. After ApplyTopology, the
 * configuration text goes to the first sub-device's ImportDataFromExcelService, whose bool becomes
 * the result.
 */
namespace OpalSystemServices.ImportExport
{
    using ArchitectureLayer.Services;
    using CommonDtmShared.Protection;
   
    using RENLAVO.SysDev.Architecture;
    using OpalDtmKernelPanels.TopologyPanel;
    using OpalSystemServices.Identification;
    using OpalSystemServices.src.ImportExport;

    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;


    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Service to Import from Excel
    /// </summary>
    internal class SetDataFromImportExcel : SynchronousService
    {
        #region Fields

        /// <summary>
        /// Set only when the owner is a SystemDeviceBrick; otherwise it stays null, and the helpers
        /// built from it get null.
        /// </summary>
        readonly SystemDeviceBrick _systemDevice;
        private HelperTool helperTool;

        private const string ImportDataFromExcelService = "ImportDataFromExcelService";
        private IDeviceBrick _deviceBrick;
        /// <summary>
        /// Supplies the list of supported firmware versions, used to accept or replace the version
        /// derived from the channel name.
        /// </summary>
        private IdentificationTools identificationTools;
        #endregion

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="serviceOwner"></param>
        public SetDataFromImportExcel(IServiceOwner serviceOwner) : base("SetDataFromImportExcel", serviceOwner)
        {
            SystemDeviceBrick deviceBrick = serviceOwner as SystemDeviceBrick;
            if (deviceBrick != null)
            {
                _systemDevice = deviceBrick;
            }
            helperTool = new HelperTool(_systemDevice);
            identificationTools = new IdentificationTools(_systemDevice);
        }

        /// <summary>
        /// CFG file reading
        /// </summary>
        /// <param name="arguments">byte[] confiFileData</param>
        /// <returns>true: if reading is successful, false: otherwise</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Starts true and turns false only when the topology steps throw or the sub-device
            // service reports failure; an empty or missing buffer still returns true.
            var readSucceeded = true;
            const ushort DRIVE_DEFAULT_CALIB = 5;
            int noOfBytesForDataLength;
            int cardNameIndex = 0;
            int channelNameIndex = 1;
            int option1NameIndex = 2;
            int option2NameIndex = 3;
            int option3NameIndex = 4;
            string FwVersionAttributeName = "Firmware Version";
            if (arguments != null && arguments.Length > 0)
            {
                byte[] importDataFromExcel = arguments[0] as byte[];
                if (importDataFromExcel != null && importDataFromExcel.Length > 0)
                {
                    // The first byte is a single ASCII digit giving the count of length fields; if
                    // it is not a digit, the count is 0 and reading DataLength[0] below throws.
                    // Example: bytes '2', 3, '1', '2', '0', 2, '4', '5' give lengths 120 and 45
                    // and leave index at 8.
                    Int32.TryParse(Encoding.ASCII.GetString(new byte[] { importDataFromExcel[0] }), out noOfBytesForDataLength);
                    int index = 1;
                    List<int> DataLength = new List<int>();
                    for (int dataLengthIndex = 0; dataLengthIndex < noOfBytesForDataLength; dataLengthIndex++)
                    {
                        byte[] b10 = new byte[importDataFromExcel[index]];
                        int temp = index + importDataFromExcel[index];
                        Array.Copy(importDataFromExcel, index + 1, b10, 0, importDataFromExcel[index]);
                        DataLength.Add(int.Parse(Encoding.ASCII.GetString(b10)));
                        index = temp + 1;
                    }
                    // Read the first set of Data 
                    byte[] b1 = new byte[DataLength[0]];
                    Array.Copy(importDataFromExcel, index, b1, 0, DataLength[0]);
                    // The first block must split into at least five fields: card, channel and
                    // three option names. Empty option fields are skipped later.
                    string[] CMPTType = Encoding.ASCII.GetString(b1).Split('|');
                    String cardName = CMPTType[cardNameIndex].ToString();
                    String channelName = CMPTType[channelNameIndex].ToString();
                    String option1Name = CMPTType[option1NameIndex].ToString();
                    String option2Name = CMPTType[option2NameIndex].ToString();
                    String option3Name = CMPTType[option3NameIndex].ToString();

                    // Read the second set of Data - Configuration Data
                    b1 = new byte[DataLength[1]];
                    // The second block follows the first directly, starting DataLength[0] bytes
                    // after index.
                    Array.Copy(importDataFromExcel, index + DataLength[0], b1, 0, DataLength[1]);
                    string cmptConfigData = Encoding.ASCII.GetString(b1);
                    if (importDataFromExcel != null && importDataFromExcel.Length > 0)
                    {
                        _systemDevice.PrepareForEditTopology(true);

                        ReferenceInfoCollectionSearch search = new ReferenceInfoCollectionSearch();
                        try
                        {
                            ReferenceInfo reference = search.PopulateValueByRef(_systemDevice.Kernel, cardName);
                            if (reference != null)
                            {
                                Dictionary<string, ReferenceInfo> matchingReferences = new Dictionary<string, ReferenceInfo>();
                                // A single-entry dictionary keyed by the reference name reuses the
                                // setter that takes a set of matching references.
                                matchingReferences.Add(reference.Reference, reference);
                                helperTool.SetAttributeValue(matchingReferences, true);
                                ushort ncv;
                                ushort calib;
                                // Family information is updated only when both NCV and VCAL parse
                                // as 16-bit numbers, with 5 passed as the default calibration.
                                if (UInt16.TryParse(reference.NCV, out ncv) && UInt16.TryParse(reference.VCAL, out calib))
                                {
                                    helperTool.UpdateFamilyInfo(ncv, calib, DRIVE_DEFAULT_CALIB);
                                }
                                // Example: channel V1.6 becomes V1.6IEXX; if supported, it is set
                                // and the CAL policy flag is also turned on.
                                string fwVersion = channelName + "IEXX";
                                List<string> supportedFirmwareList = identificationTools.GetSupportedFirmwareList();
                                if (supportedFirmwareList.Contains(fwVersion))
                                {
                                    if ("V1.6IEXX".Equals(fwVersion))
                                    {
                                        helperTool.SetAttributeValue("IsCALPolicySupported", "YES", true);
                                    }
                                    if (!string.IsNullOrEmpty(fwVersion))
                                    {
                                        helperTool.SetAttributeValue(FwVersionAttributeName, fwVersion, true);
                                    }
                                }
                                else
                                {
                                    // An unsupported version is replaced by the last entry after
                                    // sorting with the default string comparison: with V1.2IEXX
                                    // and V1.6IEXX supported, V2.0IEXX becomes V1.6IEXX. An empty
                                    // list throws here and ends in the catch below.
                                    supportedFirmwareList.Sort();
                                    fwVersion = supportedFirmwareList[supportedFirmwareList.Count - 1];
                                    helperTool.SetAttributeValue(FwVersionAttributeName, fwVersion, true);
                                }
                                if (!string.IsNullOrEmpty(option1Name))
                                {
                                    SetOptionModule("MDL#Topology|CFG#OB1_Temp|PRM#OB1_Identification|ATB#OB1_Name", option1Name);
                                }
                                if (!string.IsNullOrEmpty(option2Name))
                                {
                                    SetOptionModule("MDL#Topology|CFG#OB2_Temp|PRM#OB2_Identification|ATB#OB2_Name", option2Name);
                                }
                                if (!string.IsNullOrEmpty(option3Name))
                                {
                                    SetOptionModule("MDL#Topology|CFG#OB3_Temp|PRM#OB3_Identification|ATB#OB3_Name", option3Name);
                                }

                            }
                        }
                        catch (Exception) { readSucceeded = false; }
                        // This Method will apply the changes in the TopologyPanel to the Device/Module Parameter Manager, So the Topology will be updated to new Topology
                        _systemDevice.ApplyTopology(true);
                        // The first sub-device the enumeration yields receives the configuration
                        // text.
                        foreach (IDeviceBrick deviceBrick in _systemDevice.SubDevices.Values)
                        {
                            _deviceBrick = deviceBrick;
                            break;
                        }

                        // The service's first returned element replaces the result; when the
                        // service is missing, the result stays as the topology steps left it.
                        if (readSucceeded && _deviceBrick.SynchronousServiceExists(ImportDataFromExcelService))
                        {
                            var syncRestore = _deviceBrick.ExecuteSynchronousDeviceService(ImportDataFromExcelService, new object[] { cmptConfigData });
                            if (syncRestore != null)
                            {
                                readSucceeded = (bool)syncRestore[0];
                            }
                        }
                    }
                }
            }
            return new object[] { readSucceeded };
        }

        /// <summary>
        /// Looks up the system device parameter manager by its fixed element id and writes the
        /// option name into the given topology slot attribute; a missing manager or attribute
        /// changes nothing.
        /// </summary>
        private void SetOptionModule(string obSlot, string ObAttbValue)
        {
            ParametersManagerBrick _parametersManagerBrick = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>("OPAL#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel");
            if (_parametersManagerBrick != null)
            {
                var param = (IAttribute)_parametersManagerBrick.GetElement(obSlot);
                if (param != null)
                {
                    param.ChangeFrom(this, ObAttbValue, true);

                }
            }
        }

    }
}
