/*
 * Presents a drive's identification and topology data to a panel and answers the panel's requests.
 * InitializePresenter must run first: it sets panelId, resolves the system device and parameter
 * models, caches attributes, links panel ids to attribute paths, seeds bitmap, state and
 * multi-configuration data, and subscribes to TopologyApplied. After that, linked-data changes
 * arrive in NotificationLinkedDataHasChanged and go to the panel as EventInfo messages. A
 * device-name change is also packed into eight 16-bit PAN parameters and written back to the
 * environment model. ReleasePresenter undoes the links and the TopologyApplied subscription.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using CommonDtmShared;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UISpecificMessages;

#endregion

namespace OpalDtmKernelPresenters.InformationTopologyPanel
{
    /// <summary>
    /// Uses inherited members not declared here: kernel, panelId, Linker and NotifyHMIEventOccured.
    /// Most fields are attribute paths, split into relative paths (starting at MDL#) that are
    /// resolved inside one parameter manager, and absolute paths (starting with a domain prefix)
    /// that are resolved through the linker or element provider.
    /// </summary>
    public class OpalInformationBusinessPresenter : FunctionalBusinessPresenter
    {
        /// <summary>
        /// Set in InitializePresenter by an "as" cast, so it stays null when the drive parameter
        /// model is not this subtype; its only use is GetExistedConfs, reached through "?.", so a
        /// null here just skips enabling configuration functions.
        /// </summary>
        private OpalParametersManager.OpalParametersManagerBrick _opalParametersManagerBrick;
        private const string LOCATE_HELP_DOCUMENT_PANEL = "HelpDocument";
        /// <summary>
        /// Relative to the extra-data parameter manager and read into syncAttribute; when that
        /// attribute reads "YES", UpdateTheConfImageIcons disables all four configuration services
        /// instead of enabling the existing ones.
        /// </summary>
        private const string SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string SHOW_OPTION_BOARD_HELP = "ShowOptionBoardHelp";
        /// <summary>
        /// Backing field for the lazily resolved ParametersManagerBrick property;
        /// systemDevice_TopologyApplied sets it to null so the next read resolves the element
        /// again.
        /// </summary>
        private ParametersManagerBrick parameterManagerBrick;
        /// <summary>
        /// Port of the extra-data parameter model under this kernel's domain; the source of
        /// dtmVersion, deviceNameAttribute, ethernetTypeAttribute, syncAttribute and the
        /// applicative-state attributes.
        /// </summary>
        private IParametersManagerPort parametersManager;
        /// <summary>
        /// Used both as a linker id and as the InfoId sent to the panel, so the panel must listen
        /// for this exact string.
        /// </summary>
        private const string FIRMWARE_VERSION_LIST = "FIRMWARE_VERSION_LIST";
        private const string REFERENCES_LIST = "REFERENCES_LIST";
        /// <summary>
        /// Appended to kernel.DomainId, so the system device is looked up inside this presenter's
        /// own domain.
        /// </summary>
        private const string SYSTEM_DEVICE_PATH = "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        /// <summary>
        /// Fixed absolute prefix for topology attributes; the linker receives it with a relative
        /// MDL# path appended.
        /// </summary>
        private const string TOPOLOGY_PROVIDER_PATH = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|";
        /// <summary>
        /// Ends with '|' so each drive attribute constant below appends only its "ATB#..." segment.
        /// </summary>
        private const string PATH_CURRENT_DRIVE_IDENTIFICATION = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|";
        /// <summary>
        /// Last value received through the DEVICE_NAME_PATH link; kept as a string before it is
        /// packed into PAN parameters.
        /// </summary>
        private string deviceName;
        private IAttribute syncAttribute;

        /// <summary>
        /// Each drive constant from here on is one attribute under Drive_Identification.
        /// LinkInformationTopologyInterface binds it to a link id that repeats the constant's name.
        /// </summary>
        private const string SUPPLY_VOLTAGE_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Supply Voltage";

        private const string NOMINAL_POWER_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Nominal Power";

        private const string NOMINAL_CURRENT_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                    "ATB#Drive_Nominal Current";

        /// <summary>
        /// Not the attribute linked under the "REFERENCE_PATH" id; that id is bound to
        /// DISPLAYED_REFERENCE_PATH.
        /// </summary>
        private const string REFERENCE_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Reference";
        private const string FIRMWARE_VERSION_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Firmware Version";
        private const string HWTYPE_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_HardwareType";
        private const string PRODUCT_SERIALNUMBER_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                         "ATB#Drive_Product serial number";

        private const string VENDORNAME_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_VendorName";
        private const string FIELDBUS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Fieldbus";
        private const string FIELDBUS_ADDRESS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_FieldbusAddress";

        /// <summary>
        /// Registered under the link id "REFERENCE_PATH", so the panel receives the displayed
        /// reference under that name.
        /// </summary>
        private const string DISPLAYED_REFERENCE_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                        "ATB#Drive_Displayed Reference";


        private const string EMBEDDED_COMM_FIELDBUS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                           "ATB#Drive_Embedded Card Fieldbus";

        private const string EMBEDDED_COMM_FIELDBUS_ADDRESS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                   "ATB#Drive_Embedded Card Fieldbus Address";

        /// <summary>
        /// Hides an inherited member of the same name with "new"; relative to the extra-data
        /// parameter manager, and given a bitmap file path in InitializePresenter.
        /// </summary>
        private new const string BitmapPath = "MDL#LocalizableDatas|CFG#DeviceView.TabsPanel.TopologyPanel|ATB#topologyTabPage.DeviceLogo.bitmapPath";
        /// <summary>
        /// Option board fieldbus paths come from Drive_Identification, while option board names,
        /// references and vendor names come from each board's OBn_Identification block.
        /// </summary>
        private const string OB1_FIELDBUS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Option Board 1 Fieldbus";

        private const string OB1_FIELDBUS_ADDRESS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                         "ATB#Drive_Option Board 1 Fieldbus Address";

        private const string OB2_FIELDBUS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Option Board 2 Fieldbus";

        private const string OB2_FIELDBUS_ADDRESS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                         "ATB#Drive_Option Board 2 Fieldbus Address";

        private const string OB3_FIELDBUS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#Drive_Option Board 3 Fieldbus";

        private const string OB3_FIELDBUS_ADDRESS_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                         "ATB#Drive_Option Board 3 Fieldbus Address";
        /// <summary>
        /// Protected and only resolved in InitializePresenter when still null, so a value already
        /// set there is kept.
        /// </summary>
        protected SystemDeviceBrick systemDevice;
        /// <summary>
        /// Drive family attribute from the system device's parameter manager; any value other than
        /// "Standard" selects the alternative device bitmap.
        /// </summary>
        private IAttribute deviceFamily;

        /// <summary>
        /// Relative path inside the EXTRADATAPM_SYSTEM model; ChangeGridColumnHeaderName writes the
        /// active configuration name here.
        /// </summary>
        private const string ProjectName = "MDL#Environment|CFG#ConfigurationCompare|PRM#MultiConfigDtmGridColumnHeader|ATB#ProjectName";
        /// <summary>
        /// Absolute element key with a fixed "OPAL" domain, unlike the DomainId-based keys built in
        /// InitializePresenter.
        /// </summary>
        private const string EXTRADATAPM_SYSTEM = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// First element of the two-string argument sent with _SET_COLUMN_HEADER; names the grid
        /// column whose header is replaced.
        /// </summary>
        private const string COLUMN_NAME_CURRENT_VALUE = "CurrentValue";
        private const string _SET_COLUMN_HEADER = "SetColumnHeader";

        /// <summary>
        /// Panel ids that receive the column-header change in ChangeGridColumnHeaderName; adding a
        /// grid panel there means adding its id here.
        /// </summary>
        private const string DEVICE_GRID_PANEL_ID = "PS3GridPanel";
        private const string DEVICE_MENU_GRID_PANEL_ID = "PS3MenuGridPanel";
        private const string DEVICE_MODIFIED_PANEL_ID = "PS3ModifiedPanel";
        private const string DEVICE_MCE_GRID_PANEL_ID = "PS3MCEGridPanel";
        private const string DEVICE_MCE_MENU_GRID_PANEL_ID = "PS3MCEMenuGridPanel";
        private const string CANOPEN_OPTION_CARD_GRID_PANEL_ID = "CANOpenGridPanel";
        private const string DEVICENET_OPTION_CARD_MENU_PANEL_ID = "DeviceNetMenuPanel";
        private const string POWERLINK_OPTION_CARD_MENU_PANEL_ID = "PowerlinkMenuPanel";
        private const string PROFIBUSDPV_OPTION_CARD_MENU_PANEL_ID = "ProfibusDPV1MenuPanel";
        private const string ETHERCAT_OPTION_CARD_MENU_PANEL_ID = "EtherCATMenuPanel";
        private const string DIGITAL_ENCODER_OPTION_CARD_PANEL_ID = "DigitalEncoderPanel";
        private const string HTL_DIGITAL_ENCODER_OPTION_CARD_PANEL_ID = "HTLDigitalEncoderPanel";

        /// <summary>
        /// Internal card info paths: card 1 supplies the CTRL reference, version and serial number,
        /// card 6 the Ethernet version and serial number, card 2 the PWR reference, version and
        /// serial number.
        /// </summary>
        private const string CTRL_REFERENCE_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                 "ATB#Drive_Internal Card 1 Info.Reference";

        private const string CTRL_FIRMWARE_VERSION_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                        "ATB#Drive_Internal Card 1 Info.Version";

        private const string CTRL_SERIALNUMBER_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                    "ATB#Drive_Internal Card 1 Info.SerialNumber";

        private const string ETHERNET_CARD_FIRMWARE_VERSION_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                                 "ATB#Drive_Internal Card 6 Info.Version";

        private const string ETHERNET_CARD_SERIALNUMBER_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                             "ATB#Drive_Internal Card 6 Info.SerialNumber";

        private const string PWR_REFERENCE_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                "ATB#Drive_Internal Card 2 Info.Reference";

        private const string PWR_FIRMWARE_VERSION_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                       "ATB#Drive_Internal Card 2 Info.Version";

        private const string PWR_SERIALNUMBER_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                   "ATB#Drive_Internal Card 2 Info.SerialNumber";

        /// <summary>
        /// Common prefix for OB1 attributes, ending just before the attribute name, so "Name" or
        /// "VendorName" completes the path.
        /// </summary>
        private const string ATTR_OB1_BASE = TOPOLOGY_PROVIDER_PATH + "MDL#Topology|CFG#OB1_Current|PRM#OB1_Identification|ATB#OB1_";

        private const string OB1_NAME_SELECTED_ITEM_PATH = ATTR_OB1_BASE + "Name";

        /// <summary>
        /// Spelled out in full, but equal to ATTR_OB1_BASE + "Reference".
        /// </summary>
        private const string OB1_REFERENCE_SELECTED_ITEM_PATH = TOPOLOGY_PROVIDER_PATH +
                                                                "MDL#Topology|CFG#OB1_Current|PRM#OB1_Identification|ATB#OB1_Reference";

        /// <summary>
        /// Version and serial number for option boards come from Drive_Identification, not from the
        /// OB1_Identification block used for name and reference.
        /// </summary>
        private const string OB1_FIRMWARE_VERSION_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                       "ATB#Drive_Option Board 1 Info.Version";

        private const string OB1_SERIALNUMBER_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                   "ATB#Drive_Option Board 1 Info.SerialNumber";

        private const string OB1_VENDORNAME_SELECTED_ITEM_PATH = ATTR_OB1_BASE + "VendorName";

        /// <summary>
        /// Same layout as ATTR_OB1_BASE with the OB2 block.
        /// </summary>
        private const string ATTR_OB2_BASE = TOPOLOGY_PROVIDER_PATH + "MDL#Topology|CFG#OB2_Current|PRM#OB2_Identification|ATB#OB2_";

        private const string OB2_NAME_SELECTED_ITEM_PATH = ATTR_OB2_BASE + "Name";

        private const string OB2_REFERENCE_SELECTED_ITEM_PATH = TOPOLOGY_PROVIDER_PATH +
                                                                "MDL#Topology|CFG#OB2_Current|PRM#OB2_Identification|ATB#OB2_Reference";

        private const string OB2_FIRMWARE_VERSION_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                       "ATB#Drive_Option Board 2 Info.Version";

        private const string OB2_SERIALNUMBER_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                   "ATB#Drive_Option Board 2 Info.SerialNumber";

        private const string OB2_VENDORNAME_SELECTED_ITEM_PATH = ATTR_OB2_BASE + "VendorName";

        /// <summary>
        /// Same layout as ATTR_OB1_BASE with the OB3 block.
        /// </summary>
        private const string ATTR_OB3_BASE = TOPOLOGY_PROVIDER_PATH + "MDL#Topology|CFG#OB3_Current|PRM#OB3_Identification|ATB#OB3_";

        private const string OB3_NAME_SELECTED_ITEM_PATH = ATTR_OB3_BASE + "Name";

        private const string OB3_REFERENCE_SELECTED_ITEM_PATH = TOPOLOGY_PROVIDER_PATH +
                                                                "MDL#Topology|CFG#OB3_Current|PRM#OB3_Identification|ATB#OB3_Reference";

        private const string OB3_FIRMWARE_VERSION_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                       "ATB#Drive_Option Board 3 Info.Version";

        private const string OB3_SERIALNUMBER_SELECTED_ITEM_PATH = PATH_CURRENT_DRIVE_IDENTIFICATION +
                                                                   "ATB#Drive_Option Board 3 Info.SerialNumber";

        private const string OB3_VENDORNAME_SELECTED_ITEM_PATH = ATTR_OB3_BASE + "VendorName";

        /// <summary>
        /// Points at the SupportedValues property (PPT#) of the drive reference attribute rather
        /// than its value; linked under REFERENCES_LIST so the panel receives the list of allowed
        /// references.
        /// </summary>
        private const string PROPERTY_DEVICE_REFERENCES_LIST = TOPOLOGY_PROVIDER_PATH +
                                                               "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference|PPT#SupportedValues";

        /// <summary>
        /// SupportedValues property of the firmware version attribute, linked under
        /// FIRMWARE_VERSION_LIST.
        /// </summary>
        private const string PROPERTY_FIRMWARE_VERSION_LIST = TOPOLOGY_PROVIDER_PATH +
                                                              "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version|PPT#SupportedValues";

        /// <summary>
        /// Looked up in InitializePresenter and required to be non-null there, but never written.
        /// </summary>
        private const string enabledStateOfDeviceVisualizeButtonAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DataVisualization|ATB#enabled";

        /// <summary>
        /// Set to false in InitializePresenter when the enabled, hidden and topology-created
        /// attributes all resolve.
        /// </summary>
        private const string visibleStateOfDeviceVisualizeButtonAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DataVisualization|ATB#hidden";

        /// <summary>
        /// Set to true in InitializePresenter under the same condition as the hidden flag.
        /// </summary>
        private const string _isTopologyCreated = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#TopologyCreated";
        
        /// <summary>
        /// Relative to the extra-data parameter manager; its value is returned for
        /// "GetEthernetType" and pushed as "UpdateGridView" whenever it changes.
        /// </summary>
        private const string ETHERNET_TYPE = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";

        /// <summary>
        /// Linked under "DEVICE_NAME_PATH"; a change on this link starts the PAN packing in
        /// UpdatePANParameters.
        /// </summary>
        private const string DEVICE_NAME_PATH = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#ProjectInformation|ATB#DeviceName";
        private const string DEVICE_TAG_PATH = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#ProjectInformation|ATB#DtmTag";
        /// <summary>
        /// Relative path resolved in the system device's own parameter manager, not in the
        /// extra-data model.
        /// </summary>
        private const string DRIVE_FAMILY_PATH = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Family";
        /// <summary>
        /// Receives the device name rebuilt from the packed PAN words, with the 16-character
        /// truncation applied.
        /// </summary>
        private IAttribute deviceNameAttribute;
        /// <summary>
        /// Subscribed to in InitializePresenter; each change is forwarded to the panel as
        /// "UpdateGridView".
        /// </summary>
        private IAttribute ethernetTypeAttribute;

        /// <summary>
        /// Gets or sets the parent ParameterManager brick
        /// </summary>
        private ParametersManagerBrick ParametersManagerBrick
        {
            // Returns the cached brick, or resolves it when the cache is null and the kernel
            // contains the element; when the element is absent it returns null and tries again on
            // the next read.
            get
            {
                // The key is kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel";
                // ContainsElement is checked first so GetElement is only called for an existing
                // key.
                if (this.parameterManagerBrick == null && this.kernel.ElementsProvider.ContainsElement(this.kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel"))
                {
                    this.parameterManagerBrick =
                        this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(this.kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel");
                }
                return this.parameterManagerBrick;
            }

            // Assigning null forces the getter to look the element up again on its next read.
            set { this.parameterManagerBrick = value; }
        }

        #region IDtmPresenter Members
        /// <summary>
        /// Treat the message based on its instance
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            // GetInfoRqst and PerformActionRqst produce a response; other requests get null.
            UiResponseMessage result = null;

            // A null request returns null.
            if (request != null)
            {
                var getInfoReq = request as GetInfoRqst;
                if (getInfoReq != null)
                {
                    // Answers "IsPS3FDT" only when systemDevice is resolved; otherwise the id
                    // falls through and the result stays null.
                    if (this.systemDevice != null && "IsPS3FDT".Equals(getInfoReq.InfoId))
                    {
                        result = new GetInfoRsp(this.panelId) { Value = this.systemDevice.IsPS3FDT() };
                    }
                    // A separate if, not else-if: an "IsPS3FDT" request also runs this check and
                    // the GetEthernetType check, but neither matches, so its response is kept.
                    if (this.systemDevice != null && "SEPStatus".Equals(getInfoReq.InfoId))
                    {
                        result = new GetInfoRsp(this.panelId) { Value = this.GetSepStatus() };
                    }
                    else if (getInfoReq.InfoId.Equals("GetEthernetType"))
                    {
                        // Returns "None" when the Ethernet type attribute was never resolved.
                        result = new GetInfoRsp(this.panelId) { Value = this.GetEtherenetType() };
                    }
                }
            }

            if (request != null)
            {
                // Handled after the GetInfoRqst block; for a PerformActionRqst the result always
                // becomes the PerformActionRspExt below.
                var actionReq = request as PerformActionRqst;
                if (actionReq != null)
                {
                    // A response is built for every action id, including unknown ones; only
                    // SHOW_OPTION_BOARD_HELP sets its Result.
                    var actionRes = new PerformActionRspExt(panelId);
                    switch (actionReq.ActionId)
                    {
                        case SHOW_OPTION_BOARD_HELP:
                            // Result is the first element of the help dialog's return values as
                            // object[], or null.
                            actionRes.Result = ShowOptionBoardHelp(actionReq.Arguments);
                            break;
                        case "SetDTMVersion":
                            // The new version is written to the DTMVersion attribute and the
                            // response carries no Result.
                            this.SetDTMVersion(actionReq.Arguments);
                            break;
                        default:
                            break;
                    }
                    result = actionRes;
                }
            }

            return result;
        }
        /// <summary>
        /// Writes arguments.ToString() into the DTMVersion attribute; does nothing before
        /// initialization or when either the attribute or arguments is null.
        /// </summary>
        private void SetDTMVersion(object arguments)
        {
            if (this.dtmVersion != null && arguments != null)
            {
                this.dtmVersion.ChangeFrom(this, arguments.ToString());
            }
        }

        /// <summary>
        /// False when there is no kernel; otherwise the answer comes from
        /// SingleEntryPointInformation built over this kernel.
        /// </summary>
        private bool GetSepStatus()
        {
            return this.kernel != null && new SingleEntryPointInformation(this.kernel).DisplaySingleEntryPointInformation();
        }

        /// <summary>
        /// "None" is the default when the attribute was not resolved; otherwise the attribute's
        /// current string value is returned.
        /// </summary>
        private string GetEtherenetType()
        {
            string result = "None";
            if (this.ethernetTypeAttribute != null)
            {
                result = this.ethernetTypeAttribute.AsString();
            }
            return result;
        }

		/// <summary>
		/// Initializes the presenter.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns></returns>
		public override bool InitializePresenter(string id)
        {
            // An empty id is rejected as well as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id", "Panel Id can't be null");
            }

            if (this.kernel == null)
            {
                throw new NullReferenceException("kernel can't be null");
            }
            string domainId = this.kernel.DomainId;

            // The "as" cast leaves the field null when the drive parameter model is not the Opal
            // subtype; later uses go through "?.".
            this._opalParametersManagerBrick =
                this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(domainId + "#DEV#Drive#DeviceModule.CD.ParameterModel") as OpalParametersManager.OpalParametersManagerBrick;

            // Set before links are registered, because each forwarded notification stamps its
            // EventInfo with panelId.
            this.panelId = id;

            // Get the SystemDevice architectureLayer
            if (this.systemDevice == null)
            {
                // Later steps use systemDevice without a null check (UpdateTheConfImageIcons and
                // the TopologyApplied subscription), so initialization needs this element to
                // resolve to a SystemDeviceBrick.
                this.systemDevice = this.kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + SYSTEM_DEVICE_PATH) as SystemDeviceBrick;
            }

            if (this.kernel.ElementsProvider.ContainsElement(this.kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel"))
            {
                // Sets the cache through the property; the getter would resolve the same key
                // lazily.
                this.ParametersManagerBrick =
                    this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel");
            }
            // The extra-data parameter model of this domain, the same model family as the absolute
            // DEVICE_NAME_PATH and DEVICE_TAG_PATH links.
            string deviceParamModelDomainPath = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD." + "ExtraData" + ".ParameterModel";
            ParametersManagerBrick paramBrick = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(deviceParamModelDomainPath);
            // paramBrick is dereferenced without a check, so this element must exist in the
            // domain.
            this.parametersManager = paramBrick.parameterManagerPort;
            if (this.parametersManager != null)
            {
                this.dtmVersion = this.parametersManager.GetAttribute("MDL#Environment|CFG#ProjectInformation|ATB#DTMVersion");
                this.deviceNameAttribute = this.parametersManager.GetAttribute("MDL#Environment|CFG#ProjectInformation|ATB#DeviceName");
                this.ethernetTypeAttribute = this.parametersManager.GetAttribute(ETHERNET_TYPE);
                // ethernetTypeAttribute is used without a null check, so the ETHERNET_TYPE
                // attribute must exist whenever the port does.
                this.ethernetTypeAttribute.ValueChanged += this.ethernetTypeAttribute_ValueChanged;
                this.syncAttribute = this.parametersManager.GetAttribute(SynchronizedAttributeParametersManagerPath);
            }
            // Runs only when the system device has at least one sub-device.
            if (this.systemDevice?.SubDevices?.Count > 0)
            {
                CommonParametersManager.IDtmParametersManagerPort dtmParameterManagerPort = null;
                foreach (IDeviceBrick subDevice in systemDevice.SubDevices.Values)
                {
                    // Only the first enumerated sub-device is used; the loop breaks after one
                    // pass, and a parameter manager that is not an IDtmParametersManagerPort
                    // leaves the port null.
                    dtmParameterManagerPort = subDevice.ParametersManager as CommonParametersManager.IDtmParametersManagerPort;
                    break;
                }
                if (dtmParameterManagerPort != null)
                {
                    // The continue-lock-mode status is refreshed only when the device is not a PS3
                    // FDT; the spare-part status is refreshed in both cases.
                    if (!systemDevice.IsPS3FDT())
                    {
                        dtmParameterManagerPort.UpdateContinueLockModeStatus();
                    }
                    dtmParameterManagerPort.UpdateServiceSparepartManagementStatus();
                }
            }
            // Registers every id-to-path link; ReleasePresenter unregisters the same ids.
            LinkInformationTopologyInterface(true);
            
            if (this.systemDevice != null && this.systemDevice.ParametersManager != null)
            {
                // Drive_VGP exists in three topology sets: System_Current, System_New and
                // System_Temp.
                IAttribute driveVGP = this.systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_VGP");

                IAttribute newDriveVGP = this.systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#Drive_VGP");

                IAttribute tempDriveVGP = this.systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_VGP");

                this.deviceFamily = this.systemDevice.ParametersManager.GetAttribute(DRIVE_FAMILY_PATH);

                // Acts only when all three VGP attributes exist and the temp value is non-empty.
                if (tempDriveVGP != null && newDriveVGP != null && driveVGP != null && !string.IsNullOrEmpty(tempDriveVGP.AsString()))
                {
                    // If current or new VGP is empty, both are overwritten with the temp value.
                    // Example: current "", new "X", temp "T" gives current "T" and new "T".
                    if (string.IsNullOrEmpty(driveVGP.AsString()) || string.IsNullOrEmpty(newDriveVGP.AsString()))
                    {
                        driveVGP.ChangeFrom(this, tempDriveVGP.AsString(), true);
                        newDriveVGP.ChangeFrom(this, tempDriveVGP.AsString(), true);
                    }
                }
            }
            if (this.parametersManager != null)
            {
                IAttribute enabledAttribute = this.parametersManager.GetAttribute(enabledStateOfDeviceVisualizeButtonAttributePath);
                IAttribute hiddenAttribute = this.parametersManager.GetAttribute(visibleStateOfDeviceVisualizeButtonAttributePath);
                IAttribute topologyCreatedAttribute = this.parametersManager.GetAttribute(_isTopologyCreated);
                IAttribute bitmapAttribute = this.parametersManager.GetAttribute(BitmapPath);
                // Default bitmap, kept when the family attribute is missing or reads exactly
                // "Standard".
                var strBitMapPath = @"Bitmaps\ATV340\ATV340.png";

                if (bitmapAttribute != null)
                {
                    // The comparison is case-sensitive: "standard" selects the alternative bitmap.
                    if (this.deviceFamily != null &&
                        !deviceFamily.AsString().Equals(@"Standard"))
                    {
                        strBitMapPath = @"Bitmaps\ATV340\FORTIS_1.png";
                    }

                    // Written only when the bitmap attribute exists; the chosen path is stored as
                    // the logo path for the topology tab.
                    bitmapAttribute.ChangeFrom(this, strBitMapPath, true);
                }

                // All three attributes must resolve; the enabled attribute is only checked, not
                // changed.
                if (enabledAttribute != null && hiddenAttribute != null && topologyCreatedAttribute != null)
                {
                    //DataVisualization
                    hiddenAttribute.ChangeFrom(this, false);
                    //TopologyCreated
                    topologyCreatedAttribute.ChangeFrom(this, true);
                }
            }

            // Seeds multi-configuration icons, labels, column headers and function enablement from
            // the first sub-device's configuration state.
            this.UpdateTheConfImageIcons(this.systemDevice);

            // ReleasePresenter removes this handler.
            this.systemDevice.TopologyApplied += systemDevice_TopologyApplied;
            return true;
        }

        /// <summary>
        /// Drops the cached drive parameter brick so ChangePANValue resolves it again after a
        /// topology is applied.
        /// </summary>
        private void systemDevice_TopologyApplied()
        {
            this.ParametersManagerBrick = null;
        }
        /// <summary>
        /// Pushes the new Ethernet type string under "UpdateGridView"; a null attribute is ignored.
        /// </summary>
        private void ethernetTypeAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                this.SendInfoToHMI("UpdateGridView", attribute.AsString());
            }
        }

		/// <summary>
		/// Releases the presenter.
		/// </summary>
		public override bool ReleasePresenter()
		{
			// Unregisters the same ids that InitializePresenter registered.
			this.LinkInformationTopologyInterface(false);

            // systemDevice must still be set here, because it is dereferenced without a check.
            systemDevice.TopologyApplied -= systemDevice_TopologyApplied;
            
            return true;
		}

        /// <summary>
        /// True registers each link id with its attribute path; false unregisters the same ids. Any
        /// id added to one branch must be added to the other, and the panel must use the same id
        /// string.
        /// </summary>
        private void LinkInformationTopologyInterface(bool linkState )
        {
            if (linkState)
            {
                // The two list links use constants as ids; all other ids are string literals that
                // repeat a constant's name.
                Linker.RegisterLink(REFERENCES_LIST, PROPERTY_DEVICE_REFERENCES_LIST);
                Linker.RegisterLink(FIRMWARE_VERSION_LIST, PROPERTY_FIRMWARE_VERSION_LIST);

                Linker.RegisterLink("SUPPLY_VOLTAGE_PATH", SUPPLY_VOLTAGE_PATH);
                Linker.RegisterLink("NOMINAL_POWER_PATH", NOMINAL_POWER_PATH);
                Linker.RegisterLink("NOMINAL_CURRENT_PATH", NOMINAL_CURRENT_PATH);

                Linker.RegisterLink("REFERENCE_PATH", DISPLAYED_REFERENCE_PATH);

                Linker.RegisterLink("FIRMWARE_VERSION_PATH", FIRMWARE_VERSION_PATH);

                Linker.RegisterLink("HWTYPE_PATH", HWTYPE_PATH);

                Linker.RegisterLink("PRODUCT_SERIALNUMBER_PATH", PRODUCT_SERIALNUMBER_PATH);

                Linker.RegisterLink("VENDORNAME_PATH", VENDORNAME_PATH);

                Linker.RegisterLink("FIELDBUS_PATH", FIELDBUS_PATH);

                Linker.RegisterLink("FIELDBUS_ADDRESS_PATH", FIELDBUS_ADDRESS_PATH);
                Linker.RegisterLink("EMBEDDED_COMM_FIELDBUS_PATH", EMBEDDED_COMM_FIELDBUS_PATH);

                Linker.RegisterLink("EMBEDDED_COMM_FIELDBUS_ADDRESS_PATH", EMBEDDED_COMM_FIELDBUS_ADDRESS_PATH);

                Linker.RegisterLink("OB1_FIELDBUS_PATH", OB1_FIELDBUS_PATH);

                Linker.RegisterLink("OB1_FIELDBUS_ADDRESS_PATH", OB1_FIELDBUS_ADDRESS_PATH);

                Linker.RegisterLink("OB2_FIELDBUS_PATH", OB2_FIELDBUS_PATH);

                Linker.RegisterLink("OB2_FIELDBUS_ADDRESS_PATH", OB2_FIELDBUS_ADDRESS_PATH);

                Linker.RegisterLink("OB3_FIELDBUS_PATH", OB3_FIELDBUS_PATH);

                Linker.RegisterLink("OB3_FIELDBUS_ADDRESS_PATH", OB3_FIELDBUS_ADDRESS_PATH);

                Linker.RegisterLink("CTRL_FIRMWARE_VERSION_SELECTED_ITEM_PATH", CTRL_FIRMWARE_VERSION_SELECTED_ITEM_PATH);

                Linker.RegisterLink("CTRL_SERIALNUMBER_SELECTED_ITEM_PATH", CTRL_SERIALNUMBER_SELECTED_ITEM_PATH);

                Linker.RegisterLink("CTRL_REFERENCE_SELECTED_ITEM_PATH", CTRL_REFERENCE_SELECTED_ITEM_PATH);

                Linker.RegisterLink("ETHERNET_CARD_FIRMWARE_VERSION_SELECTED_ITEM_PATH", ETHERNET_CARD_FIRMWARE_VERSION_SELECTED_ITEM_PATH);

                Linker.RegisterLink("ETHERNET_CARD_SERIALNUMBER_SELECTED_ITEM_PATH", ETHERNET_CARD_SERIALNUMBER_SELECTED_ITEM_PATH);

                Linker.RegisterLink("PWR_FIRMWARE_VERSION_SELECTED_ITEM_PATH", PWR_FIRMWARE_VERSION_SELECTED_ITEM_PATH);

                Linker.RegisterLink("PWR_SERIALNUMBER_SELECTED_ITEM_PATH", PWR_SERIALNUMBER_SELECTED_ITEM_PATH);

                Linker.RegisterLink("PWR_REFERENCE_SELECTED_ITEM_PATH", PWR_REFERENCE_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB1_NAME_SELECTED_ITEM_PATH", OB1_NAME_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB1_REFERENCE_SELECTED_ITEM_PATH", OB1_REFERENCE_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB1_FIRMWARE_VERSION_SELECTED_ITEM_PATH", OB1_FIRMWARE_VERSION_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB1_SERIALNUMBER_SELECTED_ITEM_PATH", OB1_SERIALNUMBER_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB1_VENDORNAME_SELECTED_ITEM_PATH", OB1_VENDORNAME_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB2_NAME_SELECTED_ITEM_PATH", OB2_NAME_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB2_REFERENCE_SELECTED_ITEM_PATH", OB2_REFERENCE_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB2_FIRMWARE_VERSION_SELECTED_ITEM_PATH", OB2_FIRMWARE_VERSION_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB2_SERIALNUMBER_SELECTED_ITEM_PATH", OB2_SERIALNUMBER_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB2_VENDORNAME_SELECTED_ITEM_PATH", OB2_VENDORNAME_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB3_NAME_SELECTED_ITEM_PATH", OB3_NAME_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB3_REFERENCE_SELECTED_ITEM_PATH", OB3_REFERENCE_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB3_FIRMWARE_VERSION_SELECTED_ITEM_PATH", OB3_FIRMWARE_VERSION_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB3_SERIALNUMBER_SELECTED_ITEM_PATH", OB3_SERIALNUMBER_SELECTED_ITEM_PATH);

                Linker.RegisterLink("OB3_VENDORNAME_SELECTED_ITEM_PATH", OB3_VENDORNAME_SELECTED_ITEM_PATH);
                Linker.RegisterLink("DEVICE_NAME_PATH", DEVICE_NAME_PATH);
                Linker.RegisterLink("DEVICE_TAG_PATH", DEVICE_TAG_PATH);
            }
            else
            {
                // Unregistering uses only the id, so the order here does not need to match
                // registration.
                Linker.UnRegisterLink(REFERENCES_LIST);
                Linker.UnRegisterLink(FIRMWARE_VERSION_LIST);

                Linker.UnRegisterLink("SUPPLY_VOLTAGE_PATH");
                Linker.UnRegisterLink("NOMINAL_POWER_PATH");
                Linker.UnRegisterLink("NOMINAL_CURRENT_PATH");
                Linker.UnRegisterLink("REFERENCE_PATH");
                Linker.UnRegisterLink("FIRMWARE_VERSION_PATH");
                Linker.UnRegisterLink("HWTYPE_PATH");
                Linker.UnRegisterLink("PRODUCT_SERIALNUMBER_PATH");
                Linker.UnRegisterLink("VENDORNAME_PATH");
                Linker.UnRegisterLink("FIELDBUS_PATH");
                Linker.UnRegisterLink("FIELDBUS_ADDRESS_PATH");
                Linker.UnRegisterLink("EMBEDDED_COMM_FIELDBUS_PATH");
                Linker.UnRegisterLink("EMBEDDED_COMM_FIELDBUS_ADDRESS_PATH");
                Linker.UnRegisterLink("OB1_FIELDBUS_PATH");
                Linker.UnRegisterLink("OB1_FIELDBUS_ADDRESS_PATH");
                Linker.UnRegisterLink("OB2_FIELDBUS_PATH");
                Linker.UnRegisterLink("OB2_FIELDBUS_ADDRESS_PATH");
                Linker.UnRegisterLink("OB3_FIELDBUS_PATH");
                Linker.UnRegisterLink("OB3_FIELDBUS_ADDRESS_PATH");
                Linker.UnRegisterLink("CTRL_FIRMWARE_VERSION_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("CTRL_SERIALNUMBER_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("CTRL_REFERENCE_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("ETHERNET_CARD_FIRMWARE_VERSION_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("ETHERNET_CARD_SERIALNUMBER_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("PWR_FIRMWARE_VERSION_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("PWR_SERIALNUMBER_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("PWR_REFERENCE_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB1_NAME_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB1_REFERENCE_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB1_FIRMWARE_VERSION_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB1_SERIALNUMBER_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB1_VENDORNAME_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB2_NAME_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB2_REFERENCE_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB2_FIRMWARE_VERSION_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB2_SERIALNUMBER_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB2_VENDORNAME_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB3_NAME_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB3_REFERENCE_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB3_FIRMWARE_VERSION_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB3_SERIALNUMBER_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("OB3_VENDORNAME_SELECTED_ITEM_PATH");
                Linker.UnRegisterLink("DEVICE_NAME_PATH");
                Linker.UnRegisterLink("DEVICE_TAG_PATH");
            }
        }

        /// <summary>
        /// Non-string ids are ignored; every string id is forwarded to the panel with itself as the
        /// InfoId.
        /// </summary>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            var id = objectId as string;
            if (id != null)
            {
                // The two list cases do the same as the default; they name the list ids
                // explicitly.
                switch (id)
                {
                    case REFERENCES_LIST:
                        this.SendInfoToHMI(REFERENCES_LIST, newValue);
                        break;
                    case FIRMWARE_VERSION_LIST:
                        this.SendInfoToHMI(FIRMWARE_VERSION_LIST, newValue);
                        break;
                    default:
                        this.SendInfoToHMI(id, newValue);
                        break;
                }
                                
                // newValue is converted with ToString, so a device-name notification must carry a
                // non-null value.
                if(id.Equals("DEVICE_NAME_PATH")) {
                    this.deviceName = newValue.ToString();
                    this.UpdatePANParameters(this.deviceName);
                }
            }
        }

        /// <summary>
        /// Wraps one EventInfo, stamped with panelId, in a one-element array and raises it through
        /// the inherited notifier.
        /// </summary>
        private void SendInfoToHMI(string objectId, object newValue)
        {
            var eventInfoDemo = new EventInfo(this.panelId) { InfoId = objectId, Value = newValue };
            UiEventMessage[] eventInfoDemos = { eventInfoDemo };
            this.NotifyHMIEventOccured(eventInfoDemos);
        }

        /// <summary>
        /// Packs at most 16 ASCII characters into eight 16-bit words, writes each word to PAN
        /// parameter 0 to 7, then writes the name rebuilt from those words back to the environment
        /// model.
        /// </summary>
        private void UpdatePANParameters(string m_deviceName)
        {
            // Longer names are cut to their first 16 characters; shorter names are zero-padded by
            // the buffer below.
            if (!string.IsNullOrEmpty(m_deviceName) && m_deviceName.Length > 16)
            {
                m_deviceName = m_deviceName.Substring(0, 16);
            }

            // Zero-filled 16-byte buffer; unused positions stay 0 and become zero bytes in the
            // packed words.
            var deviceNameLetters = new byte[16];
            // Encoding.ASCII turns each character into one byte and replaces non-ASCII characters
            // with '?', so the byte count equals the character count and fits the buffer.
            byte[] deviceNameBytes = Encoding.ASCII.GetBytes(m_deviceName);
            ushort[] nameArray = new ushort[8];
            deviceNameBytes.CopyTo(deviceNameLetters, 0);

            int index = 0;
            // index and counter advance together by 2, so each pass takes the byte pair at
            // positions counter and counter+1.
            for (int counter = 0; counter < 16; counter = counter + 2)
            {
                byte[] byteSet = new byte[2];
                // On a little-endian machine the first character becomes the high byte. Example:
                // "AB" (0x41, 0x42) packs to 0x4142, that is 16706.
                byteSet[0] = deviceNameLetters[index + 1];
                byteSet[1] = deviceNameLetters[index];

                ushort uint16Value = BitConverter.ToUInt16(byteSet, 0);
                // Word k goes to PAN parameter k (counter/2), so a name of N characters fills
                // ceil(N/2) words and the rest are written as 0.
                this.ChangePANValue(uint16Value, counter / 2);
                nameArray[counter / 2] = uint16Value;
                index = index + 2;
            }
            // The rebuilt string drops zero bytes, so the environment model receives the truncated
            // name without padding.
            this.UpdateDeviceNameInEnvironmentModel(this.GetUintToString(nameArray));
        }
        private void UpdateDeviceNameInEnvironmentModel(String m_deviceName)
        {
            // deviceNameAttribute is used without a null check, so it must have been resolved in
            // InitializePresenter.
            this.deviceNameAttribute.ChangeFrom(this,m_deviceName, true);
        }
        /// <summary>
        /// Builds "MDL#DeviceParameters|CFG#RAM|PRM#PAN" + index + "|ATB#Value". Example: index 3
        /// gives "...PRM#PAN3|ATB#Value". The word is written as its decimal string.
        /// </summary>
        private void ChangePANValue(ushort panId, int paramIndex)
        {
            // Skipped silently when the drive parameter model is not available; a missing PAN
            // attribute is skipped the same way.
            if (this.ParametersManagerBrick != null)
            {
                var paramAtt = this.ParametersManagerBrick.GetElement("MDL#DeviceParameters|CFG#RAM|" + DHCP_DEVICE_NAME_PATH +
                    paramIndex.ToString() + VALUE_PATH) as IAttribute;
                if (paramAtt != null)
                {
                    paramAtt.ChangeFromString(this,panId.ToString(),true);
                }
            }
        }
        /// <summary>
        /// Instance fields initialized before any method runs; they hold the path segments
        /// ChangePANValue puts around the index.
        /// </summary>
        private string DHCP_DEVICE_NAME_PATH = "PRM#PAN";
        private string VALUE_PATH = "|ATB#Value";

        /// <summary>
        /// Reverses the packing: each word gives its high byte then its low byte, and every zero
        /// byte is skipped, not only trailing padding.
        /// </summary>
        private string GetUintToString(ushort[] nameArray)
        {
            var deviceNameByteArray = new List<byte>{};
            for (int i=0;i < nameArray.Length; i++)
            {
                // The Int16 cast keeps the bit pattern; reversing the little-endian result puts
                // the high byte first. Example: 0x4300 becomes [0x43, 0x00], and only 'C' is
                // added.
                var tempByteArray = BitConverter.GetBytes((Int16)nameArray[i]);
                Array.Reverse(tempByteArray);
                if(tempByteArray!=null)
                {
                    if(tempByteArray[0] != 0)
                    {
                        deviceNameByteArray.Add(tempByteArray[0]);
                    }
                    if(tempByteArray[1] != 0)
                    {
                        deviceNameByteArray.Add(tempByteArray[1]);
                    }
                }
            }
            // Decodes the collected bytes as ASCII; eight zero words give an empty string.
            return Encoding.ASCII.GetString(deviceNameByteArray.ToArray());
        }
        
        /// <summary>
        ///  Updates The image Icons
        /// </summary>
        private void UpdateTheConfImageIcons(SystemDeviceBrick m_systemDevice)
        {
            // Only the first enumerated sub-device is used; with no sub-devices nothing is
            // updated.
            DeviceBrick deviceBrick = null;
            foreach (var brick in m_systemDevice.SubDevices.Values)
            {
                // Direct cast: a sub-device that is not a DeviceBrick throws InvalidCastException.
                deviceBrick = (DeviceBrick)brick;
                break;
            }

            if (deviceBrick != null)
            {
                // The model, configuration and parameter lookups are chained without checks; only
                // the final "as" cast tolerates a parameter of another type, leaving
                // deviceConfigState null.
                var deviceConfigState = deviceBrick.ParametersManager.GetModel("DeviceParameters")
                                .GetConfiguration("DeviceConfigStateManagement")
                                .GetParameter("DeviceConfigStatePrm") as CommonParameterTemplates.DeviceConfigStateParameters;

                // Defaults used when the config-state parameter is missing: multi-configuration
                // state "1", active configuration "1", names Conf0 to Conf3.
                string multiConfigState = "1";
                string totalConfigDevice = "1";

                string conf0Name = "Conf0";
                string conf1Name = "Conf1";
                string conf2Name = "Conf2";
                string conf3Name = "Conf3";

                if (deviceConfigState != null)
                {
                    multiConfigState = deviceConfigState.MultiConfState.ToString();
                    totalConfigDevice = deviceConfigState.ActiveConfNb.ToString();
                    conf0Name = deviceConfigState.GetAttributeValue("Conf0Name");
                    // An empty stored name falls back to its default, for each of the four
                    // configurations.
                    if (string.IsNullOrEmpty(conf0Name))
                    {
                        conf0Name = "Conf0";
                    }
                    conf1Name = deviceConfigState.GetAttributeValue("Conf1Name");
                    if (string.IsNullOrEmpty(conf1Name))
                    {
                        conf1Name = "Conf1";
                    }
                    conf2Name = deviceConfigState.GetAttributeValue("Conf2Name");
                    if (string.IsNullOrEmpty(conf2Name))
                    {
                        conf2Name = "Conf2";
                    }
                    conf3Name = deviceConfigState.GetAttributeValue("Conf3Name");
                    if (string.IsNullOrEmpty(conf3Name))
                    {
                        conf3Name = "Conf3";
                    }
                }
                
                string pmpath0 = "#FunctionModule#FunctionModule.CD.ParameterModel";
                string attributePath0 = @"MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config0Service|PRM#Icon|ATB#path";
                string imgiconpath0 = @"Bitmaps\ATV340\Conf0_Green.png";

                string attributePath1 = @"MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config1Service|PRM#Icon|ATB#path";
                string imgiconpath1 = @"Bitmaps\ATV340\Conf1_Green.png";

                string attributePath2 = @"MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config2Service|PRM#Icon|ATB#path";
                string imgiconpath2 = @"Bitmaps\ATV340\Conf2_Green.png";

                string attributePath3 = @"MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config3Service|PRM#Icon|ATB#path";
                string imgiconpath3 = @"Bitmaps\ATV340\Conf3_Green.png";


                // The function module model is looked up under the sub-device's own domain id
                // through this kernel's element provider; without it nothing below is updated.
                ParametersManagerBrick paramModel = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(deviceBrick.Kernel.DomainId + pmpath0);

                if (paramModel != null)
                {
                    // The active configuration count is compared as a string: "1" to "4" pick
                    // Config0Service to Config3Service. Example: "3" sets the Conf2_Green icon and
                    // uses conf2Name as the CurrentValue header.
                    switch (totalConfigDevice)
                    {
                        case "1":
                            var iconAttribute0 = paramModel.GetElement(attributePath0) as IAttribute;
                            if (iconAttribute0 != null)
                            {
                                { iconAttribute0.ChangeFrom(this, imgiconpath0, true); }
                                // The header and ProjectName change only when the icon attribute
                                // was found.
                                this.ChangeGridColumnHeaderName(COLUMN_NAME_CURRENT_VALUE, conf0Name);
                            }
                            break;
                        case "2":
                            var iconAttribute1 = paramModel.GetElement(attributePath1) as IAttribute;
                            if (iconAttribute1 != null)
                            {
                                iconAttribute1.ChangeFrom(this, imgiconpath1, true);
                                this.ChangeGridColumnHeaderName(COLUMN_NAME_CURRENT_VALUE, conf1Name);
                            }
                            break;
                        case "3":
                            var iconAttribute2 = paramModel.GetElement(attributePath2) as IAttribute;
                            if (iconAttribute2 != null)
                            {
                                iconAttribute2.ChangeFrom(this, imgiconpath2, true);
                                this.ChangeGridColumnHeaderName(COLUMN_NAME_CURRENT_VALUE, conf2Name);
                            }
                            break;
                        case "4":
                            var iconAttribute3 = paramModel.GetElement(attributePath3) as IAttribute;
                            if (iconAttribute3 != null)
                            {
                                iconAttribute3.ChangeFrom(this, imgiconpath3, true);
                                this.ChangeGridColumnHeaderName(COLUMN_NAME_CURRENT_VALUE, conf3Name);
                            }
                            break;
                        // Any other value, including an unparsed number such as "5", falls back to
                        // configuration 0.
                        default:
                            var iconAttribute4 = paramModel.GetElement(attributePath0) as IAttribute;
                            if (iconAttribute4 != null)
                            {
                                iconAttribute4.ChangeFrom(this, imgiconpath0, true);
                                this.ChangeGridColumnHeaderName(COLUMN_NAME_CURRENT_VALUE, conf0Name);
                            }
                            break;
                    }
                    // Only multi-configuration states "2" and "3" can enable configuration
                    // services; any other state disables all four.
                    if (multiConfigState == "2" || multiConfigState == "3")
                    {
                        // When synchronized ("YES"), all four services are disabled even in a
                        // multi-configuration state.
                        if (this.syncAttribute?.AsString() == "YES")
                        {
                            deviceBrick?.FunctionManager.DisableFunctions(new[] { "Config0Service", "Config1Service", "Config2Service", "Config3Service" });
                        }
                        else
                        {
                            // The services enabled are the ones this Opal brick reports as
                            // existing; a null brick or a null list leaves the functions
                            // unchanged.
                            var existedConfs = this._opalParametersManagerBrick?.GetExistedConfs();
                            if (existedConfs != null)
                                deviceBrick?.FunctionManager.EnableFunctions(existedConfs.ToArray());
                        }
                    }
                    else
                    {
                        deviceBrick?.FunctionManager.DisableFunctions(new[] { "Config0Service", "Config1Service", "Config2Service", "Config3Service" });
                    }
                    // The configuration names are applied as labels whether or not any icon
                    // attribute was found.
                    this.UpdateToolTipForTheMultiConfiguration(deviceBrick, conf0Name, conf1Name, conf2Name, conf3Name);
                }
            }
        }
        /// <summary>
        /// Writes each configuration name into the labelId of its Config0Service to Config3Service
        /// entry; each missing attribute is skipped on its own.
        /// </summary>
        private void UpdateToolTipForTheMultiConfiguration(DeviceBrick deviceBrick,string conf0Name, string conf1Name, string conf2Name, string conf3Name)
        {
            string pmpath0 = "#FunctionModule#FunctionModule.CD.ParameterModel";
            string attributePath0 = @"MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config0Service|ATB#labelId";
            string attributePath1 = @"MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config1Service|ATB#labelId";
            string attributePath2 = @"MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config2Service|ATB#labelId";
            string attributePath3 = @"MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config3Service|ATB#labelId";

            // Resolved the same way as in UpdateTheConfImageIcons, under the sub-device's domain.
            ParametersManagerBrick paramModel = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(deviceBrick.Kernel.DomainId + pmpath0);

            if (paramModel != null)
            {
                var labelAttribute0 = paramModel.GetElement(attributePath0) as IAttribute;
                if (labelAttribute0 != null)
                {
                    { labelAttribute0.ChangeFrom(this, conf0Name, true); }
                }

                var labelAttribute1 = paramModel.GetElement(attributePath1) as IAttribute;
                if (labelAttribute1 != null)
                { labelAttribute1.ChangeFrom(this, conf1Name, true); }

                var labelAttribute2 = paramModel.GetElement(attributePath2) as IAttribute;
                if (labelAttribute2 != null)
                { labelAttribute2.ChangeFrom(this, conf2Name, true); }

                var labelAttribute3 = paramModel.GetElement(attributePath3) as IAttribute;
                if (labelAttribute3 != null)
                { labelAttribute3.ChangeFrom(this, conf3Name, true); }
            }
        }

		/// <summary>
		/// Changes the name of the grid column header.
		/// </summary>
		public void ChangeGridColumnHeaderName(string columnHeaderName, string confName)
		{
			// Each listed panel receives the pair {columnHeaderName, confName} through the
			// _SET_COLUMN_HEADER property.
			if(this.systemDevice != null)
			{
				// The same call goes to all twelve panel ids, including option card panels that
				// may not be open.
				systemDevice?.guiManager.SetFunctionalProperty(DEVICE_GRID_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(DEVICE_MENU_GRID_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(DEVICE_MODIFIED_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(DEVICE_MCE_GRID_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(DEVICE_MCE_MENU_GRID_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(CANOPEN_OPTION_CARD_GRID_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(DEVICENET_OPTION_CARD_MENU_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(POWERLINK_OPTION_CARD_MENU_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(PROFIBUSDPV_OPTION_CARD_MENU_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(ETHERCAT_OPTION_CARD_MENU_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(DIGITAL_ENCODER_OPTION_CARD_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
				systemDevice?.guiManager.SetFunctionalProperty(HTL_DIGITAL_ENCODER_OPTION_CARD_PANEL_ID, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
			}

			// Runs even when systemDevice is null, storing confName as ProjectName in the
			// fixed-domain extra-data model.
			ParametersManagerBrick paramModel = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM_SYSTEM);
			if (paramModel != null)
			{
				var confAttr = paramModel.GetElement(ProjectName) as IAttribute;
				if (confAttr != null)
				{
					confAttr.ChangeFrom(this, confName, true);
				}
			}
		}

		/// <summary>
		/// Changes the name of the grid column header.
		/// </summary>
		public void ChangeGridColumnHeaderName(string columnName)
		{
			// Fixed "OPAL" domain device extra-data model; sets the label of the CurrentValue
			// column of the PS3 menu grid.
			string pmpath = "OPAL#DEV#Drive#DeviceModule.CD.ExtraData.ParameterModel";
			string columnAttributePath = @"MDL#PS3MenuGridPanelPM|CFG#Columns|PRM#CurrentValue|ATB#Label";
			ParametersManagerBrick paramModel = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(pmpath);

			if (paramModel != null)
			{
				var columnAttribute = paramModel.GetElement(columnAttributePath) as IAttribute;
				if (columnAttribute != null)
				{
					columnAttribute.ChangeFrom(this, columnName, true);
				}
			}
		}

		private object[] ShowOptionBoardHelp(object arguments)
		{
			// The user-functions manager is looked up under a fixed "OPAL" domain key; when it is
			// absent the method returns null.
			var functionManager = this.kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("OPAL#FunctionModule#FunctionModule.DD.UserFunctions");
			if (functionManager != null)
			{
				// The caller's arguments are wrapped as a one-element array for the HelpDocument
				// dialog.
				var rslts = functionManager.DisplayComplexDialogBox(LOCATE_HELP_DOCUMENT_PANEL, new object[] { arguments });
				if (rslts != null && rslts.Length >= 1)
				{
					// Only the first returned item is used; a first item that is not object[]
					// yields null.
					return rslts[0] as object[];
				}
			}

			return null;
		}
		/// <summary>
		/// Set in InitializePresenter from the extra-data model and written by SetDTMVersion.
		/// </summary>
		private IAttribute dtmVersion;
		#endregion

        private enum ModalResult
        {
            mrCancel = 0,
            mrOk = 1,
            mrNone = 2,
            mrError = 3,
        }
    }
}
