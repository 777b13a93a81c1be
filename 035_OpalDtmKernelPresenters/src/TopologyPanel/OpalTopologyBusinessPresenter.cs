/*
 * Serves the topology panel: HMI set and get requests arrive as info ids and are routed to
 * handlers that read or write drive identification attributes in the topology parameter manager
 * and flags in the environment parameter manager. InitializePresenter must succeed first, because
 * it resolves the two parameter manager bricks and the function manager, pushes the option board
 * choices to the HMI, forces the OK button off and subscribes to the communication protocol
 * attribute. UpdateValueToModel and GetPreviousSelectionFromModel share the cached attribute
 * fields and refresh them on each call. ReleasePresenter deletes any isolated-storage copy that
 * LoadReferenceInforamtion extracted from a zipped data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RENLAVO.SysDev.Architecture;
using GUIDeviceLibrary.TopologyPanel2;
using KernelInterfaces.Techno;
using OpalDtmKernelPresenters.Helpers;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;
using ArchitectureLayer.Architecture;

namespace OpalDtmKernelPresenters.TopologyPanel
{
    public class OpalTopologyBusinessPresenter : TopologyBusinessPresenter
    {

        /// <summary>
        /// Replaced by the array returned from ExtractFileToIsoLatedStorage: index 0 is the
        /// extracted path handed to the HMI, index 1 is what ReleasePresenter passes to
        /// DeleteIsolatedStorageFile. Set to null once deleted.
        /// </summary>
        private string[] tempFileInformation = new string[2] ;
        #region Constants

        //path of the topology provider parameter model topology
        private const string TOPOLOGY_PROVIDER_PATH = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        // path for the DD.FM function bricks
        private const string FUNCTION_BRICK_PATH = "OPAL#FunctionModule#FunctionModule.DD.UserFunctions";
        // Extra data path path
        private const string EXTRADATA_PARAMETERMODEL_PATH = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        // path of the Reference info Files
        private const string _ReferenceFilterConfigurationFilePath = @"data\TopologyFiles\ReferenceFilterConfiguration";

        /// <summary>
        /// Full element paths are resolved through environmentPM.GetElement, whereas the Drive_*
        /// names below are attribute names looked up on the drive identification parameter with
        /// GetAttribute.
        /// </summary>
        private const string _topology_btn_Ok_State = "MDL#Environment|CFG#ApplicativeStates|PRM#Topology_OK_Button_State|ATB#value";

        private const string ETHERNET_TYPE_PATH = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
        private const string _ControlParametersPath = "MDL#Environment|CFG#ApplicativeStates|ATB#ControlParameters";
        //Get reference info
        private const string PATH_TMP_DRIVE_IDENTIFICATION = @"MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification";
        /// <summary>
        /// Attribute names on the parameter at PATH_TMP_DRIVE_IDENTIFICATION, read and written by
        /// UpdateValueToModel and GetPreviousSelectionFromModel.
        /// </summary>
        private const string REFERENCE_SELECTED_ITEM_PATH_MODEL = "Drive_Reference";
        private const string FIRMWARE_VERSION_SELECTED_ITEM_PATH_MODEL = "Drive_Firmware Version";
        private const string DRIVE_FAMILY_PATH_MODEL = "Drive_Family";
        private const string DRIVE_IP_PATH_MODEL = "Drive_IP";
        private const string DRIVE_OCCT_PATH_MODEL = "Drive_OCCT";
        private const string DRIVE_SUPPLY_VOLTAGE_PATH_MODEL = "Drive_Supply Voltage";
        private const string DRIVE_NOMINALPOWER_PATH_MODEL = "Drive_Nominal Power";
        private const string DRIVE_NOMINALCURRENT_PATH_MODEL = "Drive_Nominal Current";
        private const string DRIVE_HARDWARETYPE = "Drive_HardwareType";
        private const string DRIVE_Size45 = "Drive_IsSize45Device";

        //Ethernet type for EtherNet-IP and Modbus TCP Values in Guid
        private const string ETHERNET_IP_ID = "6cd80f51-019d-4e60-aeac-b10144943b4b";
        private const string MODBUS_TCP_ID = "59629a41-285f-11db-a98b-0800200c9a66";

        // Option Board Selection path 
        private const string OPTION_BOARD_ITEMS_PATH = "MDL#Topology|CFG#OB{0}_Temp|PRM#OB{0}_Identification|ATB#OB{0}_Name";

        //Get previous Selection from the model
        private const string OPTION_BOARD1_SELECTED_ITEM_PATH = "MDL#Topology|CFG#OB1_Temp|PRM#OB1_Identification|ATB#OB1_Name";
        private const string OPTION_BOARD2_SELECTED_ITEM_PATH = "MDL#Topology|CFG#OB2_Temp|PRM#OB2_Identification|ATB#OB2_Name";
        private const string OPTION_BOARD3_SELECTED_ITEM_PATH = "MDL#Topology|CFG#OB3_Temp|PRM#OB3_Identification|ATB#OB3_Name";
        private const string MCE_SELECTED_ITEM_PATH = "MDL#Topology|CFG#MCE_Temp|PRM#MCE_Identification|ATB#MCE_Name";

        // Device Name Path
        private const string DeviceNamePath = "MDL#Environment|CFG#ProjectInformation|ATB#DeviceName";
        private const string DTM_TAG_PATH = "MDL#Environment|CFG#ProjectInformation|ATB#DtmTag";

        //Get present protocol
        private const string CURRENT_COMM_PROTOCOL = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentCommProtocol";
        #endregion Constants

        #region INFOIDS
        //Published infoids
        private const string UPDATE_VALUE_TO_MODEL = "updateValueToModel";
        private const string OPTION_BOARD_SELECTION = "OPTION_BOARD_SELECTION";
        /// <summary>
        /// Serves both as a set request id and as the event id under which the reference filter
        /// path is pushed back to the HMI.
        /// </summary>
        private const string REFERENCE_FILTERING_CONTENT = "referenceFilteringContent";
        private const string CREATE_TOPOLOGY_BTN_MANAGEMENT = "createTopologyButtonManagement";
        private const string GET_PREVIOUS_SELECTION = "GET_PREVIOUS_SELECTION";
        private const string DOWNGRADE_TOPOLOGY_MSG = "DOWNGRADE_TOPOLOGY_MSG";
        private const string PARTIAL_FACTORY_SETTINGS_MSG = "PARTIAL_FACTORY_SETTINGS_MSG";
        private const string FIRMWARE_MODIFIED = "FIRMWARE_MODIFIED";
        private const string GET_DTM_TAG = "GET_DTM_TAG";
        private const string GET_DEVICE_NAME = "GET_DEVICE_NAME";

        //comboxNames
        private const string COMBO_OPTION_BOARD1 = "comboBoxOptionBoard1";
        private const string COMBO_OPTION_BOARD2 = "comboBoxOptionBoard2";
        private const string COMBO_OPTION_BOARD3 = "comboBoxOptionBoard3";

        //Control parameters status
        private const string CONTROL_PARAMETERS_STATUS = "CONTROL_PARAMETERS_STATUS";
        #endregion INFOIDS

        #region Constants
        /// <summary>
        /// Substituted into OPTION_BOARD_ITEMS_PATH to address slots 1 to 3.
        /// </summary>
        private const string OPTION_BOARD_SLOT1 = "1";
        private const string OPTION_BOARD_SLOT2 = "2";
        private const string OPTION_BOARD_SLOT3 = "3";
        /// <summary>
        /// Fallback IP values that GetPreviousSelectionFromModel picks from the family when the
        /// Drive_IP attribute is missing.
        /// </summary>
        private const string IP2x = "IP2x";
        private const string IP5x = "IP5x";
        private const string STANDARD_FAMILY = "Standard";
        private const string IP55_FAMILY = "IP55";
        #endregion Constants

        #region private parameters
        //teh protocol by which the DTM is connected to drive
        private IAttribute currentCommProtocolAttribute;
        //attributes in the path of "DRIVE_TEMP_SUB_SUB_CATEGORY_MODEL_LOCATION
        IAttribute attributeFamily;
        IAttribute attributeIp;
        IAttribute attributeOcct;
        IAttribute attributeReference;
        IAttribute attributeVersion;
        IAttribute attributeSupplyVoltage;
        IAttribute attributeNominalPower;
        IAttribute attributeNominalCurrent;

        //Options board used by the drive in option or mce
        IAttribute attributeOptionBoard1;
        IAttribute attributeOptionBoard2;
        IAttribute attributeOptionBoard3;
        IAttribute attributeMCE;
        /// <summary>
        /// Resolved lazily by GetDeviceName or GetPreviousSelectionFromModel only;
        /// UpdateValueToModel writes the device name only after one of those has run.
        /// </summary>
        IAttribute attributeDeviceName;
        IAttribute attributeHardwareType;
        IAttribute attributeSize45Type;
        IAttribute attributeCalSupported;

        // Cancel value for Dialog border value
        private const string DIALOG_CANCEL = "0";

        // button state for the DTM based on the success and failure of the logic
        private IAttribute _topologyBtnState;

        //Parameter managers
        private ParametersManager.Architecture.ParametersManagerBrick  environmentPM;
        private ParametersManager.Architecture.ParametersManagerBrick  topologyPM;

        /// <summary>
        /// Needed for the confirmation dialogs; while it is null, both dialog handlers return false
        /// and no mode change is flagged.
        /// </summary>
        private DD.FM.Architecture.FunctionsManagerBrick functionManager;
        #endregion private parameters


        /// <summary>
        /// Returns false when the id is empty or kernel is null; panelId is stored before the
        /// kernel check. The bricks are resolved before GetOptionBoardSupportedValues because that
        /// method does nothing without topologyPM.
        /// </summary>
        public override bool InitializePresenter(string topologyPanelId)
        {
            if (!String.IsNullOrEmpty(topologyPanelId))
            {
                panelId = topologyPanelId;
                if (kernel != null)
                {
                    base.InitializePresenter(topologyPanelId);
                    environmentPM = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick >(
                        EXTRADATA_PARAMETERMODEL_PATH);

                    topologyPM = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(
                   TOPOLOGY_PROVIDER_PATH);

                    functionManager = kernel.ElementsProvider.GetElement<DD.FM.Architecture.FunctionsManagerBrick>(
                        FUNCTION_BRICK_PATH);

                    //Send Option boards support to HMI
                    GetOptionBoardSupportedValues();
                    if (environmentPM != null)
                    {
                        IAttribute attribute = environmentPM.GetElement(_topology_btn_Ok_State)
                            as IAttribute;

                        if (attribute != null)
                        {
                            _topologyBtnState = attribute;
                        }
                        if (_topologyBtnState != null)
                        {
                            // The OK button starts disabled at every initialization and stays off
                            // until the protocol attribute changes or the HMI sends
                            // CREATE_TOPOLOGY_BTN_MANAGEMENT.
                            _topologyBtnState.ChangeFrom(this, false);
                        }

                        //For communication protocol
                        currentCommProtocolAttribute =
                            environmentPM.GetElement(CURRENT_COMM_PROTOCOL) as IAttribute;

                        if (currentCommProtocolAttribute != null)
                        {
                            // The handler enables the button for any non-empty protocol string and
                            // disables it for an empty one.
                            currentCommProtocolAttribute.ValueChanged += CurrentComProtocol_ValueChanged;
                        }

                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The base release always runs, but true is returned only when kernel exists and its data
        /// folder is zipped. Nulling the array afterwards keeps a second release from deleting
        /// again.
        /// </summary>
        public override bool ReleasePresenter()
        {
            base.ReleasePresenter();
            if (kernel != null)
            {
                if (kernel.FilesManager.DataFolderZipped)
                {
                    if (tempFileInformation != null && tempFileInformation.Length != 0)
                    {
                        kernel.FilesManager.DeleteIsolatedStorageFile(tempFileInformation[1]);
                        tempFileInformation = null;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Set the value to the drivers
        /// </summary>
        protected override UiResponseMessage SetInfoIdValue(string infoId, object newValue)
        {
            // The response starts as a failure, so an empty id, or a base result that is not a
            // SetInfoRsp, is reported as unsuccessful.
            SetInfoRsp response = new SetInfoRsp(panelId) { InfoId = infoId, Success = false };
            if (!string.IsNullOrEmpty(infoId))
            {
                switch (infoId)
                {
                    case UPDATE_VALUE_TO_MODEL:
                        // A value that is not a SelectedReferenceData becomes null,
                        // UpdateValueToModel then writes nothing, and success is still reported.
                        SelectedReferenceData data= newValue as SelectedReferenceData;
                        UpdateValueToModel(data);
                        response.Success = true;
                        break;
                    case REFERENCE_FILTERING_CONTENT:
                        GetReferenceFilteringConfiguration();
                        response.Success = true;
                        break;
                    case CREATE_TOPOLOGY_BTN_MANAGEMENT:
                        // newValue must be a boxed bool: null throws NullReferenceException and
                        // any other type throws InvalidCastException. The same holds for
                        // PARTIAL_FACTORY_SETTINGS_MSG.
                        SetTopologyOkButtonState((bool)newValue);
                        response.Success = true;
                        break;
                    case PARTIAL_FACTORY_SETTINGS_MSG:
                        response.Success = DisplayPartialFactorySettingsMessage((bool)newValue);
                        break;
                    case DOWNGRADE_TOPOLOGY_MSG:
                        response.Success = DisplayDownGradeTopologyMessage();
                        break;
                    case FIRMWARE_MODIFIED:
                        response.Success = FirmWareModifiedSettings();
                        break;
                    default:
                        SetInfoRsp res = base.SetInfoIdValue(infoId, newValue) as SetInfoRsp;
                        if (res != null)
                        {
                            response = res;
                        }
                        break;

                }
            }
            return response;
        }

        /// <summary>
        /// Get the value from the driver
        /// </summary>
        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            // An empty id returns a response whose Value was never set; unknown ids return the
            // base result directly.
            GetInfoRsp response = new GetInfoRsp(panelId) { InfoId = infoId };
            if (!string.IsNullOrEmpty(infoId))
            {
                switch (infoId)
                {
                    case GET_PREVIOUS_SELECTION:
                        response.Value = GetPreviousSelectionFromModel();
                        break;
                    case GET_DEVICE_NAME:
                        response.Value = GetDeviceName();
                        break;
                    case CONTROL_PARAMETERS_STATUS:
                        // True right away for a control interface plus kernel; otherwise the
                        // environment attribute decides. kernel is used here without a null check.
                        bool controlParameterStatus = kernel.IsControlInterfacePlus;
                        if (!controlParameterStatus)
                        {
                            controlParameterStatus = IsControlParameterExists();
                        }
                        response.Value = controlParameterStatus;
                        break;
                    case OPTION_BOARD_SELECTION:
                        response.Value = CheckForCurrentCommunicationProtocol();
                        break;
                    // This id is matched as a literal string rather than through a constant.
                    case "SEPStatus":
                        response.Value = GetSepStatus();
                        break;
                    default:
                        return base.GetInfoIdValue(infoId);
                }
            }
            return response;
        }

        /// <summary>
        /// Set the ok button state 
        /// </summary>
        /// <param name="buttonState"></param>
        private void SetTopologyOkButtonState(bool buttonState)
        {
            // No-op when the button attribute was not found during initialization.
            if (_topologyBtnState != null)
            {
                _topologyBtnState.ChangeFrom(this, buttonState);
            }

        }

        #region naming of the device 

        private void CurrentComProtocol_ValueChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                SetTopologyOkButtonState(attribute.AsString() != string.Empty);
            }

        }
        /// <summary>
        /// Get the device name from the model
        /// </summary>
        private string GetDeviceName()
        {
            string value = string.Empty;
            if (attributeDeviceName == null)
            {
                attributeDeviceName = environmentPM.GetElement(DeviceNamePath) as IAttribute;
            }
            if (attributeDeviceName != null)
            {
                value = attributeDeviceName.AsString();
            }

            return value;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Returns false only when the attribute exists and holds an empty or null string; a
        /// missing attribute counts as present, so it returns true.
        /// </summary>
        private bool IsControlParameterExists()
        {
            IAttribute attribute = environmentPM.GetElement(_ControlParametersPath)
                   as IAttribute;
            if (attribute != null && string.IsNullOrEmpty(attribute.AsString()))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Update all the selection to their respective model
        /// </summary>
        /// <param name="newValue"></param>
        private void UpdateValueToModel(SelectedReferenceData newValue)
        {
            if (newValue != null && topologyPM != null)
            {
                ParametersManager.Valorizations.Parameters.IParameter driveIdentificationParameter =
                    topologyPM.GetElement(PATH_TMP_DRIVE_IDENTIFICATION) as ParametersManager.Valorizations.Parameters.IParameter;

                if (driveIdentificationParameter != null)
                {
                    attributeFamily = driveIdentificationParameter.GetAttribute(DRIVE_FAMILY_PATH_MODEL);
                    attributeIp = driveIdentificationParameter.GetAttribute(DRIVE_IP_PATH_MODEL);
                    attributeOcct = driveIdentificationParameter.GetAttribute(DRIVE_OCCT_PATH_MODEL);
                    attributeReference = driveIdentificationParameter.GetAttribute(REFERENCE_SELECTED_ITEM_PATH_MODEL);
                    attributeVersion = driveIdentificationParameter.GetAttribute(FIRMWARE_VERSION_SELECTED_ITEM_PATH_MODEL);
                    attributeSupplyVoltage = driveIdentificationParameter.GetAttribute(DRIVE_SUPPLY_VOLTAGE_PATH_MODEL);
                    attributeNominalPower = driveIdentificationParameter.GetAttribute(DRIVE_NOMINALPOWER_PATH_MODEL);
                    attributeNominalCurrent = driveIdentificationParameter.GetAttribute(DRIVE_NOMINALCURRENT_PATH_MODEL);

                    attributeOptionBoard1 = topologyPM.GetElement(OPTION_BOARD1_SELECTED_ITEM_PATH)
                        as IAttribute;
                    attributeOptionBoard2 = topologyPM.GetElement(OPTION_BOARD2_SELECTED_ITEM_PATH)
                        as IAttribute;
                    attributeOptionBoard3 = topologyPM.GetElement(OPTION_BOARD3_SELECTED_ITEM_PATH)
                        as IAttribute;
                    attributeMCE = topologyPM.GetElement(MCE_SELECTED_ITEM_PATH)
                        as IAttribute;
                    attributeHardwareType = driveIdentificationParameter.GetAttribute(DRIVE_HARDWARETYPE);
                    attributeCalSupported= driveIdentificationParameter.GetAttribute("Drive_IsCALPolicySupported");
                    attributeSize45Type = driveIdentificationParameter.GetAttribute(DRIVE_Size45);
                    string reset = DIALOG_CANCEL;

                    // A new family always resets OCCT to "0"; reset is a constant, so its
                    // emptiness check always passes.
                    if (attributeFamily != null && !string.IsNullOrEmpty(newValue.Family))
                    {
                        attributeFamily.ChangeFrom(this, newValue.Family, true);
                        if (attributeOcct != null && !string.IsNullOrEmpty(reset))
                        {
                            attributeOcct.ChangeFrom(this, reset, true);
                        }

                    }

                    if (attributeIp != null && !string.IsNullOrEmpty(newValue.IP))
                    {
                        attributeIp.ChangeFrom(this, newValue.IP, true);
                    }
                    if (attributeReference != null && !string.IsNullOrEmpty(newValue.Reference))
                    {
                        attributeReference.ChangeFrom(this, newValue.Reference, true);
                    }

                    if (attributeVersion != null && !string.IsNullOrEmpty(newValue.Version))
                    {
                        attributeVersion.ChangeFrom(this, newValue.Version, true);
                    }
                    if (attributeSupplyVoltage != null && !string.IsNullOrEmpty(newValue.Voltage))
                    {
                        attributeSupplyVoltage.ChangeFrom(this, newValue.Voltage, true);
                    }

                    if (attributeNominalPower != null && !string.IsNullOrEmpty(newValue.Power))
                    {
                        attributeNominalPower.ChangeFrom(this, newValue.Power, true);
                    }

                    if (attributeNominalCurrent != null && !string.IsNullOrEmpty(newValue.Current))
                    {
                        attributeNominalCurrent.ChangeFrom(this, newValue.Current, true);
                    }
                    // Unlike the other fields, the device name is written even when null or empty,
                    // which can clear it.
                    if (attributeDeviceName != null)
                    {
                        attributeDeviceName.ChangeFrom(this, newValue.DeviceName, true);
                    }
                    if (attributeHardwareType != null && !string.IsNullOrEmpty(newValue.HardwareType))
                    {
                        attributeHardwareType.ChangeFrom(this, newValue.HardwareType, true);
                    }
                    if (attributeOptionBoard1 != null && !string.IsNullOrEmpty(newValue.OptionBoard1))
                    {
                        attributeOptionBoard1.ChangeFrom(this, newValue.OptionBoard1, true);
                    }
                    if (attributeOptionBoard2 != null && !string.IsNullOrEmpty(newValue.OptionBoard2))
                    {
                        attributeOptionBoard2.ChangeFrom(this, newValue.OptionBoard2, true);
                    }
                    if (attributeOptionBoard3 != null && !string.IsNullOrEmpty(newValue.OptionBoard3))
                    {
                        attributeOptionBoard3.ChangeFrom(this, newValue.OptionBoard3, true);
                    }
                    // Only the exact version string "V1.6IEXX" sets the CAL flag to "YES"; any
                    // other version leaves the attribute unchanged.
                    if (newValue.Version == "V1.6IEXX" && attributeCalSupported != null)
                    {
                        attributeCalSupported.ChangeFrom(this, "YES", true);
                    }
                    //Update Embeded Ethernet
                    UpdateEthernetType(newValue.Reference, newValue.OptionBoard1);

                    UpdateSizeType(newValue.Family);
                }

            }

        }

        /// <summary>
        /// "Standard" writes "NO" and any other non-empty family writes "YES"; for example "IP55"
        /// gives "YES". Null or empty writes nothing. attributeSize45Type is used unchecked, so it
        /// must have been resolved by UpdateValueToModel.
        /// </summary>
        private void UpdateSizeType(string family)
        {
            if (!string.IsNullOrEmpty(family) && family.Equals(STANDARD_FAMILY))
            {
                attributeSize45Type.ChangeFrom(this, "NO", true);

            }
            else if (!string.IsNullOrEmpty(family))
            {
                attributeSize45Type.ChangeFrom(this, "YES", true);
            }
        }

        /// <summary>
        /// Decision order: a reference ending in "E" means embedded Ethernet, one ending in "S"
        /// means embedded Sercos, otherwise slot 1 holding "EtherNet/IP - ModbusTCP" means the
        /// Ethernet option, and anything else means none. The suffix test is case-sensitive, and
        /// "E" is checked before "S". When the environment EthernetType attribute is missing, none
        /// of the three attributes is written.
        /// </summary>
        private void UpdateEthernetType(string referernce, string optionBoard)
        {
            IAttribute ethernetEmbeded = topologyPM.GetElement(@"MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Ethernet_Temp|PRM#Ethernet_Identification|ATB#Ethernet_EmbededSupported")
      as IAttribute;
            IAttribute sercosEmbeded = topologyPM.GetElement(@"MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#Sercos_Temp|PRM#Sercos_Identification|ATB#Sercos_SercosSupported")
      as IAttribute;
            IAttribute ethernetType = environmentPM.GetElement(ETHERNET_TYPE_PATH) as IAttribute;
            if (ethernetType != null)
            {
                IAttribute ethernetTypevalue = ethernetType;
                if (!string.IsNullOrEmpty(referernce) && referernce.EndsWith("E"))
                {
                     if(ethernetTypevalue!=null)
                     {
                         ethernetTypevalue.ChangeFromString(this, "Embeded", true);
                     }
                    if (ethernetEmbeded != null)
                    {
                        ethernetEmbeded.ChangeFrom(this, "YES", true);
                    }
                    if (sercosEmbeded != null)
                    {
                        sercosEmbeded.ChangeFrom(this, "NO", true);
                    }
                    

                }
                else if (!string.IsNullOrEmpty(referernce) && referernce.EndsWith("S"))
                {
                    if (ethernetTypevalue != null)
                    {
                        ethernetTypevalue.ChangeFromString(this, "Embeded", true);
                    }              
                    if (sercosEmbeded != null)
                    {
                        sercosEmbeded.ChangeFrom(this, "YES", true);
                    }
                    if (ethernetEmbeded != null)
                    {
                        ethernetEmbeded.ChangeFrom(this, "NO", true);
                    }

                }
                else if (optionBoard == "EtherNet/IP - ModbusTCP")
                {
                  
                    if (ethernetTypevalue != null)
                    {
                        ethernetTypevalue.ChangeFromString(this, "Option", true);
                    }

                    if (ethernetEmbeded != null)
                    {
                        ethernetEmbeded.ChangeFrom(this, "NO", true);
                    }
                    if (sercosEmbeded != null)
                    {
                        sercosEmbeded.ChangeFrom(this, "NO", true);
                    }
                }
                else
                {
                    if (ethernetTypevalue != null)
                    {
                        ethernetTypevalue.ChangeFromString(this, "None", true);
                    }

                    if (ethernetEmbeded != null)
                    {
                        ethernetEmbeded.ChangeFrom(this, "NO", true);
                    }
                    if (sercosEmbeded != null)
                    {
                        sercosEmbeded.ChangeFrom(this, "NO", true);
                    }
                }
            }
        }

        /// <summary>
        /// Get Previous Selection from model
        /// </summary>
        private SelectedReferenceData GetPreviousSelectionFromModel()
        {
            SelectedReferenceData previousSelection = new SelectedReferenceData();
            if (topologyPM != null)
            {
                ParametersManager.Valorizations.Parameters.IParameter driveIdentificationParameter =
                     topologyPM.GetElement(PATH_TMP_DRIVE_IDENTIFICATION) as ParametersManager.Valorizations.Parameters.IParameter;

                if (driveIdentificationParameter != null)
                {
                    attributeFamily = driveIdentificationParameter.GetAttribute(DRIVE_FAMILY_PATH_MODEL);
                    attributeIp = driveIdentificationParameter.GetAttribute(DRIVE_IP_PATH_MODEL);
                    attributeReference = driveIdentificationParameter.GetAttribute(REFERENCE_SELECTED_ITEM_PATH_MODEL);
                    attributeVersion = driveIdentificationParameter.GetAttribute(FIRMWARE_VERSION_SELECTED_ITEM_PATH_MODEL);
                    attributeSupplyVoltage = driveIdentificationParameter.GetAttribute(DRIVE_SUPPLY_VOLTAGE_PATH_MODEL);
                    attributeNominalPower = driveIdentificationParameter.GetAttribute(DRIVE_NOMINALPOWER_PATH_MODEL);
                    attributeNominalCurrent = driveIdentificationParameter.GetAttribute(DRIVE_NOMINALCURRENT_PATH_MODEL);

                    attributeOptionBoard1 = topologyPM.GetElement(OPTION_BOARD1_SELECTED_ITEM_PATH)
                       as IAttribute;
                    attributeOptionBoard2 = topologyPM.GetElement(OPTION_BOARD2_SELECTED_ITEM_PATH)
                        as IAttribute;
                    attributeOptionBoard3 = topologyPM.GetElement(OPTION_BOARD3_SELECTED_ITEM_PATH)
                        as IAttribute;
                    attributeMCE = topologyPM.GetElement(MCE_SELECTED_ITEM_PATH)
                        as IAttribute;
                    if (attributeDeviceName == null)
                    {
                        // environmentPM is used unchecked here whenever the device name attribute
                        // has not been cached yet.
                        attributeDeviceName = environmentPM.GetElement(DeviceNamePath) as IAttribute;
                    }
                    attributeHardwareType = driveIdentificationParameter.GetAttribute(DRIVE_HARDWARETYPE);

                }
            }
            if (attributeFamily != null)
            {
                previousSelection.Family = attributeFamily.AsString();
            }

            if (attributeIp != null)
            {
                previousSelection.IP = attributeIp.AsString();
            }
            else
            {
                // Fallback when the model has no IP attribute: "Standard" gives "IP2x", and "IP55"
                // is rewritten to family "Standard" with "IP5x". Other families leave IP null.
                if (previousSelection.Family == STANDARD_FAMILY)
                    previousSelection.IP = IP2x;
                else if (previousSelection.Family == IP55_FAMILY)
                {
                    previousSelection.Family = STANDARD_FAMILY;
                    previousSelection.IP = IP5x;
                }
            }
            if (attributeReference != null)
            {
                previousSelection.Reference = attributeReference.AsString();
            }
            if (attributeVersion != null)
            {
                previousSelection.Version = attributeVersion.AsString();
            }
            if (attributeSupplyVoltage != null)
            {
                previousSelection.Voltage = attributeSupplyVoltage.AsString();
            }
            if (attributeNominalPower != null)
            {
                previousSelection.Power = attributeNominalPower.AsString();
            }
            if (attributeNominalCurrent != null)
            {
                previousSelection.Current = attributeNominalCurrent.AsString();
            }
            if (attributeDeviceName != null)
            {
                previousSelection.DeviceName = attributeDeviceName.AsString();
            }
            if (attributeHardwareType != null)
            {
                previousSelection.HardwareType = attributeHardwareType.AsString();
            }
            if (attributeOptionBoard1 != null)
            {
                previousSelection.OptionBoard1 = attributeOptionBoard1.AsString();
            }
            if (attributeOptionBoard2 != null)
            {
                previousSelection.OptionBoard2 = attributeOptionBoard2.AsString();
            }
            if (attributeOptionBoard3 != null)
            {
                previousSelection.OptionBoard3 = attributeOptionBoard3.AsString();
            }
            return previousSelection;

        }

        /// <summary>
        /// Any first result element other than "0" counts as acceptance; a null or empty result
        /// counts as refusal. On acceptance, a mode change is flagged only if firmwareModified is
        /// true.
        /// </summary>
        private bool DisplayPartialFactorySettingsMessage(bool firmwareModified)
        {
            bool response = false;
            if (functionManager != null)
            {
                object[] returnValue = functionManager.DisplayComplexDialogBoxNoBorder("ModifyTopologySafetyDialogBox",
                new object[] { false,
                    DD.FM.MsgStyle.OkCancel });

                if (returnValue != null
                        && returnValue.Length != 0
                        && returnValue[0].ToString() != DIALOG_CANCEL)
                {
                    //the old pm will be unloaded becuse of the firmware change
                    if (firmwareModified)
                    {
                        UnLoadLoadModule();
                    }
                    response = true;
                }
            }
            return response;
        }

        /// <summary>
        /// Same dialog as the partial factory settings one, with an extra "Downgrade" argument;
        /// acceptance always flags the mode change. Exceptions are rethrown to the caller.
        /// </summary>
        private bool DisplayDownGradeTopologyMessage( )
        {
            try
            {
                bool response = false;
                if (functionManager != null)
                {
                    object[] returnValue = functionManager.DisplayComplexDialogBoxNoBorder("ModifyTopologySafetyDialogBox",
                    new object[] { false,DD.FM.MsgStyle.OkCancel,"Downgrade"});
                    if (returnValue != null
                            && returnValue.Length != 0
                            && returnValue[0].ToString() != DIALOG_CANCEL)
                    {
                        UnLoadLoadModule();
                        response = true;
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Always returns true; the mode change is flagged only when functionManager was resolved.
        /// </summary>
        private bool FirmWareModifiedSettings() 
        {
            bool response = true;
            if (functionManager != null)
            {
                UnLoadLoadModule();
            }
            return response;
        }

        /// <summary>
        /// Returns null to the HMI when the environment manager or the protocol attribute is
        /// missing.
        /// </summary>
        private string CheckForCurrentCommunicationProtocol()
        {
            if (environmentPM != null)
            {
                IAttribute attribute = environmentPM.GetElement(CURRENT_COMM_PROTOCOL) as IAttribute;
                if (attribute != null)
                {
                    return attribute.AsString();

                }
            }
            return null;
        }

        /// <summary>
        /// The set request only acknowledges; the HMI receives the resolved file path as a separate
        /// event, and that path is empty when resolution failed.
        /// </summary>
        private void GetReferenceFilteringConfiguration()
        {
            string contents = LoadReferenceInforamtion();
            SendInfoToHMI(REFERENCE_FILTERING_CONTENT, contents);
        }
        /// <summary>
        /// For each of slots 1 to 3, the extended attribute's "SupportedValues" property is sent to
        /// the matching combo only when it is a List&lt;string&gt;. A missing slot, or any other
        /// value type, sends nothing for that slot. The list is sent as the same instance the model
        /// holds.
        /// </summary>
        private void GetOptionBoardSupportedValues()
        {
            if (topologyPM != null)
            {
                IExtendedAttribute optionBoardSlot1 = topologyPM.GetElement(string.Format(OPTION_BOARD_ITEMS_PATH, OPTION_BOARD_SLOT1)) as IExtendedAttribute;
                //Options for Option Board Slot 1
                if (optionBoardSlot1 != null)
                {
                    List<string> supportedValues = optionBoardSlot1.GetProperty("SupportedValues").AsObject() as List<string>;
                    if (supportedValues != null)
                    {
                        List<string> result = supportedValues;

                        if (result != null)
                        {
                            SendInfoToHMI(COMBO_OPTION_BOARD1, result);
                        }
                    }

                }

                IExtendedAttribute optionBoardSlot2 = topologyPM.GetElement(string.Format(OPTION_BOARD_ITEMS_PATH, OPTION_BOARD_SLOT2)) as IExtendedAttribute;
                //Options for Option Board Slot 2
                if (optionBoardSlot2 != null)
                {
                    List<string> supportedValues = optionBoardSlot2.GetProperty("SupportedValues").AsObject() as List<string>;
                    if (supportedValues != null)
                    {
                        List<string> result = supportedValues;

                        if (result != null)
                        {
                            SendInfoToHMI(COMBO_OPTION_BOARD2, result);
                        }
                    }

                }

                //Options for Option Board Slot 3
                IExtendedAttribute optionBoardSlot3 = topologyPM.GetElement(string.Format(OPTION_BOARD_ITEMS_PATH, OPTION_BOARD_SLOT3)) as IExtendedAttribute;
                if (optionBoardSlot3 != null)
                {
                    List<string> supportedValues = optionBoardSlot3.GetProperty("SupportedValues").AsObject() as List<string>;
                    if (supportedValues != null)
                    {
                        List<string> result = supportedValues;

                        if (result != null)
                        {
                            SendInfoToHMI(COMBO_OPTION_BOARD3, result);
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Unaload and reload the load module
        /// </summary>
        private void UnLoadLoadModule()
        {
            RENLAVO.SysDev.Architecture.SystemDeviceBrick smBrick = systemDevice as RENLAVO.SysDev.Architecture.SystemDeviceBrick;

            if (smBrick != null)
            {
                smBrick.ModeChangingBetweenStandardAndExpert = true;
            }
        }
        /// <summary>
        /// Send InfoID to the HMI
        /// </summary>
        /// <param name="infoId"></param>
        /// <param name="newValue"></param>
        private void SendInfoToHMI(string infoId, object newValue)
        {
            EventInfo evt = new EventInfo(panelId) { InfoId = infoId, Value = newValue };
            UiEventMessage[] messages = { evt };
            NotifyHMIEventOccured(messages);
        }

        /// <summary>
        /// Resolves the absolute path of the reference filter configuration. When the data folder
        /// is zipped, the file is extracted to isolated storage, the extracted path is returned and
        /// the array is kept for deletion on release. Exceptions are swallowed, so the caller gets
        /// whatever path was computed before the failure, or an empty string.
        /// </summary>
        private string LoadReferenceInforamtion()
        {
            string presentReference = string.Empty;
            try
            {
                if (kernel != null)
                {                  
                    presentReference = kernel.GetFullAbsoluteDataPath(null, _ReferenceFilterConfigurationFilePath);
                    if (kernel.FilesManager.DataFolderZipped)
                    {
                        tempFileInformation = kernel.FilesManager.ExtractFileToIsoLatedStorage(presentReference);
                        presentReference = tempFileInformation[0];
                    }
                }
            }
            catch (Exception)
            {
            }
            return presentReference;
        }

        /// <summary>
        /// Returns the result of DisplaySingleEntryPointInformation from a fresh
        /// SingleEntryPointInformation built on the kernel; returns false when kernel is null.
        /// </summary>
        private bool GetSepStatus()
        {
            if (kernel != null)
            {
                CommonDtmShared.SingleEntryPointInformation objSep = new CommonDtmShared.SingleEntryPointInformation(kernel);
                return objSep.DisplaySingleEntryPointInformation();
            }
            return false;
        }
        #endregion Methods
    }

}
