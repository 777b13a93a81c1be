/*
 * Checks whether the connected drive's hardware matches the project topology and returns a
 * CheckTopologyResponse with three flags: supported, match and dynamic update required. In device
 * recovery mode it returns at once without opening a connection. Otherwise it connects, reads the
 * drive's compatibility data and, for each sub-device, the project's data. It compares variant ids
 * and board or card fields, and writes downgraded-communication and compatibility-mode attributes
 * into the extra-data parameter model. On a mismatch it may show dialogs, reset factory
 * communication settings, or overwrite firmware attributes. Some fields carry state between
 * methods: GetInCompatibilityData fills the mismatch lists that the dialog calls then read,
 * DoExecute caches the Synchronized attribute for UpdateDynamicModule, and the connection is
 * released in a finally block on every path after Connect succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using System.Globalization;
using GUILibraryInterfaces.DialogBox;
using DriveTransportServices.DriveTransportTypes;
using System.Runtime;
using RENLAVO.SysDev.System;
using ParametersManager.Architecture;
using System.Xml.Serialization;
using DD.FM.Architecture;
using Ionic.Zip;
using DD.FM;

namespace OpalSystemServices.Identification
{
    /// <summary>
    /// It checks the physical topology if it exists as per the given device
    /// </summary>
    [DefaultService(true)]
    class CheckPhysicalTopology : SynchronousService
    {
        #region Service name
        /// <summary>
        /// Hides any inherited ServiceId; the constructor passes this value to the base service as
        /// its identifier.
        /// </summary>
        private new const string ServiceId = "CheckPhysicalTopology";

        #endregion

        /// <summary>
        /// Assigned in DoExecute only when the Synchronized attribute is found, so it keeps the
        /// last attribute found. UpdateDynamicModule reads it to refuse a topology update while the
        /// value is "YES".
        /// </summary>
        private IAttribute syncAttribute;
        /// <summary>
        /// When true, DoExecute tests each sub-device against the supported VGP list instead of
        /// comparing variant ids, and UpdateDynamicModule never reports a dynamic update.
        /// </summary>
        const string ForwardCompatibility = "MDL#Environment|CFG#DeviceStates|PRM#ForwardCompatibility|ATB#value";
        /// <summary>
        /// The attribute's object value is expected to be a List&lt;string&gt; of numbers;
        /// TestListOfVgpSupported uses only its largest value.
        /// </summary>
        private const string SUPPORTED_VGP = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_VGP|PPT#SupportedValues";
        /// <summary>
        /// Identifier used to look up, through the kernel, the parameters manager that holds the
        /// environment state attributes below.
        /// </summary>
        private const string EXTRADATAPM = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Set true whenever a variant difference forces a downgraded communication mode, and reset
        /// to false at the start of UpdateDeviceCompatibilityData.
        /// </summary>
        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
        private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";
        private const string COMPATIBILITYMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#CompatibilityMode|ATB#value";

        /// <summary>
        /// The mode texts without CMPT go to the DowngradedMode attribute and the CMPT texts go to
        /// CompatibilityMode. Some pairs hold the same text, for example the two DRIVE_SUP
        /// constants.
        /// </summary>
        private const string _DRIVE_LESS_MODE = "DRIVE_LESS";
        private const string _DOWNLOAD_ONLY_MODE = "DOWNLOAD_ONLY";
        private const string _DRIVE_SUP_MODE = "DRIVE_SUP";
        private const string _NONE_MODE = "NONE";
        private const string _NUTRAL_CMPT_MODE = "NUTRAL";
        private const string _DRIVE_SUPR_CMPT_MODE = "DRIVE_SUP";
        private const string _DRIVE_LESS_CMPT_MODE = "DRIVE_LESS";
        private const string _DRIVE_INCONST_CMPT_MODE = "DRIVE_INCONSISTENT";
        private const string _DEVICE_INCONST_CMPT_MODE = "DEVICE_INCONSISTENT";
        /// <summary>
        /// Only checked for presence: if this attribute is missing, DoExecute skips all mismatch
        /// handling and the response reports an unsupported topology.
        /// </summary>
        private const string CurrentOperation = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CurrentOperation|ATB#value";
        private const string SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        /// <summary>
        /// This temporary-topology attribute and the display attribute on the next line both
        /// receive the project firmware version when the topology is reported unsupported.
        /// </summary>
        private const string DRIVE_FIRMWARE = "MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_DriveFirmware";
        private const string DRIVE_FIRMWARE_DISPLAY = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";
        /// <summary>
        /// Set to 0 in UpdateDynamicModule whenever the user declines either topology dialog.
        /// </summary>
        private const string FIRMWARECOMPATIBILITY = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#FirmwareCompatibility|ATB#value";

        /// <summary>
        /// Both this field and _deviceBrick refer to the same owner. They stay null when the owner
        /// is not a SystemDeviceBrick.
        /// </summary>
        readonly RENLAVO.SysDev.Architecture.SystemDeviceBrick _systemDevice;
        private readonly IDeviceBrick _deviceBrick;
        /// <summary>
        /// A reused buffer: PrepeareMessage clears it and then adds exactly a heading and a message
        /// before each dialog.
        /// </summary>
        IList<string> messages = new List<string>();
        private IdentificationTools identificationTools;
        /// <summary>
        /// Maps EDP offsets to a short code and a label for the rows of the mismatch dialog. Only
        /// these five offsets can produce rows; PrepareCompatibilityData ignores any other offset.
        /// </summary>
        Dictionary<ushort, List<string>> referenceInfo = new Dictionary<ushort, List<string>>()
         {
             {(ushort)EdpOffset.Power_Type_Of_Product ,new List<string>(){"PWT","Power Type of Product"}},
             {(ushort)EdpOffset.Power_Control_Board_Variability, new List<string>(){"PWVU","Power board Variability"}},
             {(ushort)EdpOffset.Option_Cabinet_IO_Card_Type , new List<string>(){"OCCT","Option Cabniet IO Card Type"}},
              {(ushort)EdpOffset.HMI_Control_Board_Variability ,new List<string>(){"CTVU","Control board Variability"}},
             {(ushort)EdpOffset.Card_1_Card_Type,new List<string>(){"C1CT" ,"Card 1 Card Type"}}
         };
        /// <summary>
        /// Rebuilt by GetInCompatibilityData before each inconsistent-topology dialog and null
        /// until the first call. Each row is {code, label, value}; this list holds the project's
        /// value and the next list holds the drive's value.
        /// </summary>
        List<string[]> projectMismatchData;
        List<string[]> driveMismatchData;
        private DialogBoxUtility.DialogBoxStyle dialogBoxButtonStyle;
        /// <summary>
        /// A local enum with only OK, used as the button style that PrepeareMessage passes to its
        /// dialog.
        /// </summary>
        private static class DialogBoxUtility
        {
            public enum DialogBoxStyle
            {
                OK = 0
            }
        }

        const string FIRMWARE_COMPATIBILITY = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Compatibility";
        const string UL_CHOICE = "MDL#DeviceCommunicationParameters|CFG#UL_Compatibility|PRM#Choice|ATB#value";
        #region Service construction and configuration

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckPhysicalTopology" /> class with a service owner. This service
        /// owner will be eligible for deactivating this service while the owner will be put to "Idle" state.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public CheckPhysicalTopology(IDeviceBrick serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            // Owner must be a system device brick
            if (serviceOwner is SystemDeviceBrick)
            {
                // Only a SystemDeviceBrick owner sets these fields and the tools helper; for any
                // other owner they stay null.
                _systemDevice = (SystemDeviceBrick)serviceOwner;
                _deviceBrick = serviceOwner;
                identificationTools = new IdentificationTools(_deviceBrick);
            }
        }


        #endregion
        #region Service execution

        /// <summary>
        /// Executes the service with the arguments it would receive.
        /// </summary>
        /// <param name="arguments">The arguments for the service.</param>
        /// <returns>Return the result of the service execution.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // These defaults shape the response when no work is done. Without a protocols manager
            // or an active protocol, the result is supported = true, match = false and no dynamic
            // update.
            bool isTopologySupported = true;
            bool isTopologyMatch = false;
            bool userChoiceDisplayed = false;
            bool showUserChoice = false;
            bool dynamicTopologyUpdateRequired = false;
            bool topologyMatchFound = false;

            CheckTopologyResponse topologyResponse = new CheckTopologyResponse();

            // Placeholder arrays; GetDriveCompatData and GetDeviceCompatData replace them through
            // ref with arrays from the identification tools.
            ushort[] driveCompatData = new ushort[25];
            ushort[] deviceCompatData = new ushort[25];
            bool ForwardSectionChoice = false;

            if (_systemDevice?.ExtraDataParametersManager != null)
            {
                // Reads the device recovery mode flag, if the system device has an extra-data
                // parameters manager.
                ForwardSectionChoice = _systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#DeviceRecoveryMode").AsBoolean();
            }

            // In recovery mode the service returns supported = true and match = false without
            // connecting or comparing anything.
            if (ForwardSectionChoice)
            {
                topologyResponse.TopologySupported = isTopologySupported;
                topologyResponse.TopologyMatch = isTopologyMatch;
                topologyResponse.DynamicTopologyUpdateRequired = dynamicTopologyUpdateRequired;
                return new object[] { topologyResponse };
            }
            else
            {

                // Both a protocols manager and an active protocol are needed; otherwise the
                // default flags are returned unchanged.
                if (_deviceBrick.ProtocolsManager != null && _deviceBrick.ProtocolsManager.GetActiveProtocol() != null)
                {
                    // A null result from Connect is treated as a failed connection and handled in
                    // the else branch at the end.
                    if (_deviceBrick.ProtocolsManager.Connect() != null)
                    {

                        try
                        {
                            // Fails when the drive data is null or has fewer than 22 values.
                            isTopologySupported = GetDriveCompatData(ref driveCompatData); //Get Drive Identification data

                            // Starts true and becomes false only when the VGP-list test fails on
                            // the forward-compatibility path. The mismatch handling below runs
                            // only while it is true.
                            bool isChanged = true;
                            // Each pass over the sub-devices reads the project data through
                            // identificationTools, because GetDeviceCompatData does not take the
                            // loop's device. A later pass overwrites the flags set by an earlier
                            // one.
                            if (_deviceBrick.SubDevices.Count > 0)
                            {
                                isTopologyMatch = true;
                                foreach (IDeviceBrick device in _deviceBrick.SubDevices.Values)
                                {
                                    // The && short-circuits, so after one failure no more data is
                                    // read.
                                    isTopologySupported = isTopologySupported && GetDeviceCompatData(ref deviceCompatData); //Get Device Compat data

                                    ParametersManager.Architecture.ParametersManagerBrick extraDataPM = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(EXTRADATAPM);
                                    // Looked up on every pass. When the forward-compatibility flag
                                    // is set, only the supported VGP list decides. That test may
                                    // show a dialog and reset factory communication settings.
                                    IAttribute serverlessMode = extraDataPM.GetElement(ForwardCompatibility) as IAttribute;
                                    if ((serverlessMode != null) && (serverlessMode.AsBoolean()) == true)
                                    {
                                        isChanged = TestListOfVgpSupported(driveCompatData);
                                        isTopologySupported &= isChanged;
                                    }
                                    else
                                    {
                                        // Otherwise the variant ids are compared, which also
                                        // writes the downgraded and compatibility mode attributes
                                        // and may show an inconsistency message.
                                        isTopologySupported = isTopologySupported && UpdateDeviceCompatibilityData(deviceCompatData, driveCompatData);
                                    }

                                    // Compares thirteen board and card fields; the first
                                    // difference shows a mismatch message and fails the check.
                                    // TestCompatibilityData does not assign its ref flags, so they
                                    // keep their incoming values.
                                    isTopologySupported = isTopologySupported && TestCompatibilityData(deviceCompatData, driveCompatData, ref userChoiceDisplayed, ref showUserChoice);
                                    // Any failure returns all three flags false at once. The
                                    // finally block still disconnects.
                                    if (!isTopologySupported)
                                    {
                                        topologyResponse.TopologySupported = false;
                                        topologyResponse.TopologyMatch = false;
                                        topologyResponse.DynamicTopologyUpdateRequired = false;
                                        return new object[] { topologyResponse };
                                    }

                                    // A pass counts as a match when no user choice was requested,
                                    // and the flags below then show supported and matching.
                                    isTopologyMatch = topologyMatchFound = !showUserChoice;
                                    if (!topologyMatchFound)
                                    {
                                        isTopologySupported = false;
                                        isTopologyMatch = false;
                                    }
                                    else
                                    {
                                        isTopologySupported = true;
                                        isTopologyMatch = true;
                                    }
                                }
                            }
                            else
                            {
                               
                                // Without sub-devices, only the drive's variant is checked against
                                // the supported VGP list.
                                isTopologySupported = isTopologySupported && TestListOfVgpSupported(driveCompatData);
                            }

                            if ((!isTopologySupported) && isChanged)
                            {
                                bool res = false;
                                // If the extra-data model or its CurrentOperation attribute is
                                // missing, this whole block is skipped and the response stays
                                // unsupported.
                                ParametersManagerBrick extraDataPM = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(EXTRADATAPM);
                                IAttribute currentOperationAtt = extraDataPM?.GetElement(CurrentOperation) as IAttribute;

                                if (currentOperationAtt != null)
                                {
                                    IAttribute currentOperation = currentOperationAtt;
                                    // Cached for UpdateDynamicModule, which refuses the update
                                    // while the device is synchronized.
                                    IAttribute syncAtt = extraDataPM.GetElement(SynchronizedAttributeParametersManagerPath) as IAttribute;
                                    if (syncAtt != null)
                                    {
                                        syncAttribute = syncAtt;
                                    }

                                    // The modify-topology path is offered only once the system
                                    // topology is initialized and no dialog has been shown yet in
                                    // this run.
                                    if ((currentOperation != null) && (_systemDevice.IsTopologyInitialized) && (!userChoiceDisplayed))
                                    {
                                        if (!topologyMatchFound)
                                        {
                                            // When no match was found, the caller's showUserChoice
                                            // decides whether the modify-topology dialog appears.
                                            // When a match was found, no dialog is shown and no
                                            // update is reported.
                                            res = UpdateDynamicModule(showUserChoice, driveCompatData, ref dynamicTopologyUpdateRequired);
                                        }
                                        else
                                        {
                                            res = UpdateDynamicModule(false, driveCompatData, ref dynamicTopologyUpdateRequired);
                                        }
                                    }

                                    // res is true only when the user confirmed the modify dialogs
                                    // and the device was not synchronized. In that case the
                                    // topology is reported supported and no firmware attributes
                                    // are touched.
                                    if ((!userChoiceDisplayed) && (res == true))
                                    {
                                        isTopologySupported = true;

                                    }
                                    else
                                    {
                                        if (userChoiceDisplayed)
                                        {

                                            // Fills projectMismatchData and driveMismatchData with
                                            // one row for each differing field among the five in
                                            // referenceInfo.
                                            GetInCompatibilityData(deviceCompatData, driveCompatData); // For getting the Mismatch Data dispaly

                                            // Special case: the only difference is Card 1's type
                                            // and the drive reports no safety card. The user then
                                            // gets a yes-or-cancel message instead of the full
                                            // mismatch table.
                                            ushort itemIndex = (ushort)EdpOffset.Card_1_Card_Type;
                                            if (projectMismatchData.Count == 1 && deviceCompatData[(int)itemIndex] != driveCompatData[(int)itemIndex] && driveCompatData[(int)itemIndex] == (ushort)ConnectionType.SAFETY_NONE)
                                            {
                                                CultureInfo culture = kernel.ServicesManager.GetUICulture();
                                                if (culture != null)
                                                {
                                                    // Sets the resource culture to the UI culture so
                                                    // that the dialog texts are localized.
                                                    Properties.Resources.Culture = culture;
                                                }
                                                MsgBt returnvalue = ((DeviceBrick)_deviceBrick).FunctionManager.DisplayMessageDialogBox(new MsgConf(
                                                                      MsgIco.INFORMATION, MsgStyle.RETURNCANCEL,
                                                                      MsgBt.BTOK, Properties.Resources.COMMAND_DISCONNECT_SAFETY_DIALOGBOX_TITLE),
                                                                      new List<string>
                                                                  {
                                                                      Properties.Resources.Message_C1CTMismatch
                                                                  });
                                                // Cancel writes SAFETY_NONE into the project's C1CT
                                                // value in the RAM configuration, and the topology
                                                // then counts as supported.
                                                if (returnvalue == MsgBt.BTCANCEL)
                                                {
                                                    identificationTools.UpdateValueInModel("C1CT", (ushort)ConnectionType.SAFETY_NONE, "MDL#DeviceParameters|CFG#RAM|");
                                                    isTopologySupported = true;

                                                }
                                            }
                                            else
                                            {
                                                ((DeviceBrick)_deviceBrick).FunctionManager.DisplayComplexDialogBox("InconsistentTopology", new object[] { projectMismatchData, driveMismatchData });
                                            }
                                        }

                                        // Runs on every path through this else branch, including
                                        // the safety-card case. Both the temporary and the
                                        // displayed drive firmware attributes are set to the
                                        // project's firmware version.
                                        if (identificationTools != null)
                                        {
                                            TopologyInfo topologyInfo = identificationTools.GetProjectTopologyInfo();

                                            IAttribute firmware = _deviceBrick.ParametersManager.GetAttribute(DRIVE_FIRMWARE);
                                            IAttribute firmwareVersion = _deviceBrick.ParametersManager.GetAttribute(DRIVE_FIRMWARE_DISPLAY);
                                            if (firmware != null)
                                            {
                                                firmware.ChangeFrom(this, topologyInfo.FirmwareVersion, true);
                                            }
                                            if (firmwareVersion != null)
                                            {
                                                firmwareVersion.ChangeFrom(this, topologyInfo.FirmwareVersion, true);
                                            }
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // Runs when the topology is supported: the drive's safety module
                                // version and safety password are copied from the drive data into
                                // the model.
                                UpdateSafetyModuleVersion(driveCompatData);

                                UpdateSafetyPassword(driveCompatData);
                            }
                        }
                        finally
                        {
                            // Disconnects on every path after a successful Connect, including the
                            // early return inside the loop and any exception.
                            _deviceBrick.ProtocolsManager.Disconnect();
                        }
                    }
                    else
                    {
                        // A failed connection reports an error and an unsupported topology.
                        isTopologySupported = false;
                        kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.DEFAULT_CONNEXION);
                    }

                }

                topologyResponse.TopologySupported = isTopologySupported;
                topologyResponse.TopologyMatch = isTopologyMatch;
                topologyResponse.DynamicTopologyUpdateRequired = dynamicTopologyUpdateRequired;

                return new object[] { topologyResponse };
            }
        }

        /// <summary>
        /// Takes the largest value in the supported VGP list; an entry that does not parse counts
        /// as 0. Example: with {"3","5","x"} the maximum is 5. A drive variant of 5 or less passes.
        /// With variant 6 and lower variant 4 it passes in DRIVE_SUP downgraded mode. With variant
        /// 7 and lower variant 6 the user is asked to reset the factory communication settings.
        /// </summary>
        private bool TestListOfVgpSupported(ushort[] driveCompatData)
        {
            bool retVal = false;
            ushort maxValue = 0;
            var param = _deviceBrick?.ParametersManager.GetAttribute(SUPPORTED_VGP);
            if (_deviceBrick != null && param != null)
            {
                if (param.AsObject() is List<string> paramList)
                {
                    foreach (var item in paramList)
                    {
                        ushort.TryParse(item, out var value);
                        if (value > maxValue)
                            maxValue = value;
                    }
                }
            }

            // driveCompatData?[...] yields a nullable value, so null drive data makes both
            // comparisons false and leads to the dialog.
            if (maxValue >= driveCompatData?[(int)EdpOffset.Variant_Id])
            {
                retVal = true;
            }
            else
            {
                ParametersManager.Architecture.ParametersManagerBrick extraDataPM = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(EXTRADATAPM);
                if (maxValue >= driveCompatData?[(int)EdpOffset.Lower_Variant_Id])
                {
                    retVal = true;
                    // Marks communication as downgraded, with the drive ahead of the supported
                    // list.
                    if (extraDataPM != null)
                    {
                        IAttribute downgradedCom = extraDataPM.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
                        if (downgradedCom != null)
                        {
                            downgradedCom.ChangeFrom(this, true, true);
                        }
                        IAttribute downgradedMode = extraDataPM.GetElement(DOWNGRADEDMODEPATH) as IAttribute;
                        if (downgradedMode != null)
                        {
                            downgradedMode.ChangeFromString(this, _DRIVE_SUP_MODE, true);
                        }
                    }
                }
                else
                {
                    Object[] returnValue = ((DeviceBrick)_deviceBrick)?.FunctionManager.DisplayComplexDialogBoxNoBorder("UpwardCompError",
                        Properties.Resources.MessageDriveFirmware, Properties.Resources.CompatibilityErrorMessage, Properties.Resources.Warning_New);

                    // Only a Yes answer attempts the reset, and the downgraded flags are written
                    // only if the reset succeeded. Any other answer returns false.
                    if ((returnValue != null) && ((DialogBoxResult)returnValue[0] == DialogBoxResult.Yes))
                    {
                        retVal = ResetFCS();

                        if (retVal && extraDataPM != null)
                        {
                            IAttribute downgradedCom = extraDataPM.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
                            if (downgradedCom != null)
                            {
                                downgradedCom.ChangeFrom(this, true);
                            }
                            IAttribute downgradedMode = extraDataPM.GetElement(DOWNGRADEDMODEPATH) as IAttribute;
                            if (downgradedMode != null)
                            {
                                downgradedMode.ChangeFromString(this, _DRIVE_SUP_MODE);
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Writes the generic reset-to-factory-settings value into the factory communication
        /// settings parameter while holding the protocol lock. It returns false, without an error,
        /// if the lock cannot be taken.
        /// </summary>
        private bool ResetFCS()
        {
            bool Status = false;
            var id = (ushort)OutSafParOffset.FactoryCommunicationSettings;
            var value2 = (ushort)DriveModeParams.GenericResetToFactorySettings;
            var writeParams = new Dictionary<ushort, WriteParamArgs>
            {
                [id] = new WriteParamArgs()
                {
                    type = eType.CANOPEN,
                    value = value2
                }
            };
            if (_deviceBrick.ProtocolsManager != null && _deviceBrick.ProtocolsManager.LockProtocol())
            {
                try
                {
                    var results = _deviceBrick.ProtocolsManager.ExecuteCommunicationService("WriteParamsNonCons", writeParams);
                    // The service result must be a two-element array {bool, eReadWriteParam[]}.
                    // Any other shape reports an error and returns false.
                    if (results != null && results.Length == 2 && results[0] is bool && results[1] is eReadWriteParam[])
                    {
                        var success = (bool)results[0];
                        var operationResult = (eReadWriteParam[])results[1];
                        // Success also requires every per-parameter result to equal
                        // eReadWriteParam.Read. An empty result array leaves the outcome to the
                        // first element alone.
                        foreach (var operation in operationResult)
                            success &= operation == eReadWriteParam.Read;
                        Status = success;
                        // Waits 4 seconds before returning success or failure, while the lock is
                        // still held; the finally block releases it afterwards.
                        Thread.Sleep(4000);
                        return Status;
                    }

                    kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.ERROR_RESET_TO_FACTORY_SETTINGS);
                }
                finally
                {
                    _deviceBrick.ProtocolsManager.ReleaseProtocolLock();
                }
            }
            return Status;

        }

        /// <summary>
        /// Returns false and sets userOption when both arrays exist and their Variant_Id values
        /// differ. If either array is null it returns true and leaves userOption unchanged.
        /// </summary>
        private bool TestDeviceVgp(ushort[] deviceCompatData, ushort[] driveCompatData, ref bool userOption)
        {
            if (deviceCompatData != null && driveCompatData != null)
            {

                if ((deviceCompatData[(int)EdpOffset.Variant_Id] != driveCompatData[(int)EdpOffset.Variant_Id]))
                {
                    userOption = true;
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Update the device compatibility data with drive data
        /// </summary>
        /// <param name="deviceCompatData">Device Compatibility Data</param>
        /// <param name="driveCompatData">Drive Data</param>
        /// <returns>Returns false if there is a topology mismatch between drive data and device data</returns>
        private bool UpdateDeviceCompatibilityData(ushort[] deviceCompatData, ushort[] driveCompatData)
        {
            IAttribute downgradedCom = null;
            IAttribute downgradedMode = null;
            IAttribute compatibilityMode = null;
            bool retVal = true;

            var extraDataPM = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(EXTRADATAPM);

            // First resets the three mode attributes to false, NONE and NUTRAL. Equal variant ids
            // then keep this neutral state, because none of the branches below matches.
            IAttribute downgradedComATT = extraDataPM.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
            if (downgradedComATT != null)
            {
                downgradedCom = downgradedComATT;
                downgradedCom.ChangeFrom(this, false);
            }
            IAttribute downgradedModeATT = extraDataPM.GetElement(DOWNGRADEDMODEPATH) as IAttribute;
            if (downgradedModeATT != null)
            {
                downgradedMode = downgradedModeATT;
                downgradedMode.ChangeFromString(this, _NONE_MODE);
            }
            IAttribute compatibilityModeATT = extraDataPM.GetElement(COMPATIBILITYMODEPATH) as IAttribute;
            if (compatibilityModeATT != null)
            {
                compatibilityMode = compatibilityModeATT;
                if (compatibilityMode != null)
                {
                    compatibilityMode.ChangeFromString(this, _NUTRAL_CMPT_MODE);
                }
            }

            // Project variant is newer than the drive's: DRIVE_LESS mode. Example: project variant
            // 5 with lower variant 4 against drive variant 4 stays DRIVE_LESS. Against drive
            // variant 3, the project's lower variant is also newer, so the case becomes
            // DEVICE_INCONSISTENT.
            if (deviceCompatData[(int)EdpOffset.Variant_Id] > driveCompatData[(int)EdpOffset.Variant_Id])
            {
                if (downgradedCom != null)
                {
                    downgradedCom.ChangeFrom(this, true, true);
                }
                if (downgradedMode != null)
                {
                    downgradedMode.ChangeFromString(this, _DRIVE_LESS_MODE, true);
                }
                if (compatibilityMode != null)
                {
                    compatibilityMode.ChangeFromString(this, _DRIVE_LESS_CMPT_MODE, true);
                }

                if (deviceCompatData[(int)EdpOffset.Lower_Variant_Id] > driveCompatData[(int)EdpOffset.Variant_Id])
                {
                    if (compatibilityMode != null)
                    {
                        compatibilityMode.ChangeFromString(this, _DEVICE_INCONST_CMPT_MODE, true);
                    }
                    // The inconsistency fails the check and shows a message, except when IsPS3FDT
                    // returns true; then only the attribute changes.
                    if (_systemDevice != null && !_systemDevice.IsPS3FDT())
                    {
                        retVal = false;
                        PrepeareMessage(Properties.Resources.FWC_STMT_TITLE, Properties.Resources.DEVICE_INCONSISTENCY);
                    }
                }
            }
            else if (deviceCompatData[(int)EdpOffset.Variant_Id] < driveCompatData[(int)EdpOffset.Lower_Variant_Id])
            {
                if (downgradedCom != null)
                {
                    downgradedCom.ChangeFrom(this, true, true);
                }
                if (downgradedMode != null)
                {
                    downgradedMode.ChangeFromString(this, _DOWNLOAD_ONLY_MODE, true);
                }

                if (driveCompatData[(int)EdpOffset.Variant_Id] > deviceCompatData[(int)EdpOffset.Variant_Id])
                {
                    if (compatibilityMode != null)
                    {
                        compatibilityMode.ChangeFromString(this, _DRIVE_INCONST_CMPT_MODE, true);
                    }
                    if (_systemDevice != null && !_systemDevice.IsPS3FDT())
                    {
                        retVal = false;
                        PrepeareMessage(Properties.Resources.FWC_STMT_TITLE, Properties.Resources.DRIVE_INCONSISTENCY);
                    }
                }
            }
            else if (deviceCompatData[(int)EdpOffset.Variant_Id] < driveCompatData[(int)EdpOffset.Variant_Id] &&
                deviceCompatData[(int)EdpOffset.Variant_Id] >= driveCompatData[(int)EdpOffset.Lower_Variant_Id])
            {
                if (downgradedCom != null)
                {
                    downgradedCom.ChangeFrom(this, true, true);
                }
                if (downgradedMode != null)
                {
                    downgradedMode.ChangeFromString(this, _DRIVE_SUP_MODE, true);
                }
                if (compatibilityMode != null)
                {
                    compatibilityMode.ChangeFromString(this, _DRIVE_SUP_MODE, true);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Get the device compatibility data using EDP
        /// </summary>
        /// <param name="deviceCompatData">Device Compatibility Data</param>
        /// <returns></returns>
        private bool GetDeviceCompatData(ref ushort[] deviceCompatData)
        {
            bool retVal = false;
            // Replaces the caller's array. Fewer than 22 values, or a null result, counts as a
            // failure.
            deviceCompatData = identificationTools.GetDeviceCompatibilityDatas();
            if (deviceCompatData != null && deviceCompatData.Length >= 22)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Get the drive compatiblity data using Drive identification data
        /// </summary>
        /// <param name="deviceCompatData">Compatibility Data</param>
        /// <returns></returns>
        private bool GetDriveCompatData(ref ushort[] deviceCompatData)
        {
            bool retVal = false;
            // The parameter is named deviceCompatData, but DoExecute passes the drive array. It is
            // replaced with the drive data from the identification tools under the same 22-value
            // minimum.
            deviceCompatData = identificationTools.GetDriveCompatibilityDatas();
            if (deviceCompatData != null && deviceCompatData.Length >= 22)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// valueDTM goes into the project row and valueDevice into the drive row. The caller passes
        /// the project value first and the drive value second.
        /// </summary>
        private void PrepareCompatibilityData(ushort itemIndex, ushort valueDTM, ushort valueDevice)
        {
            List<string> referenceList = null;
            referenceInfo.TryGetValue(itemIndex, out referenceList);
            if (referenceList != null)
            {
                projectMismatchData.Add(new string[] { referenceList[0], referenceList[1], valueDTM.ToString() });
                driveMismatchData.Add(new string[] { referenceList[0], referenceList[1], valueDevice.ToString() });
            }
        }
        /// <summary>
        /// Get the project data and drive data and sends it to Error box mode
        /// </summary>
        /// <param name="dtmCompatData">Project Data</param>
        /// <param name="driveCompatData">Drive Data</param>
        private void GetInCompatibilityData(ushort[] dtmCompatData, ushort[] driveCompatData)
        {
            try
            {
                projectMismatchData = new List<string[]>();
                driveMismatchData = new List<string[]>();
                ushort itemIndex = (ushort)EdpOffset.Power_Type_Of_Product;
                if (dtmCompatData[(int)itemIndex] != driveCompatData[(int)itemIndex])
                {
                    PrepareCompatibilityData(itemIndex, dtmCompatData[(int)itemIndex], driveCompatData[(int)itemIndex]);
                }
                itemIndex = (ushort)EdpOffset.Power_Control_Board_Variability;
                if (dtmCompatData[(int)itemIndex] != driveCompatData[(int)itemIndex])
                {
                    PrepareCompatibilityData(itemIndex, dtmCompatData[(int)itemIndex], driveCompatData[(int)itemIndex]);
                }
                itemIndex = (ushort)EdpOffset.Option_Cabinet_IO_Card_Type;
                if (dtmCompatData[(int)itemIndex] != driveCompatData[(int)itemIndex])
                {
                    PrepareCompatibilityData(itemIndex, dtmCompatData[(int)itemIndex], driveCompatData[(int)itemIndex]);
                }
                itemIndex = (ushort)EdpOffset.Card_1_Card_Type;
                if (dtmCompatData[(int)itemIndex] != driveCompatData[(int)itemIndex])
                {
                    PrepareCompatibilityData(itemIndex, dtmCompatData[(int)itemIndex], driveCompatData[(int)itemIndex]);
                }
                itemIndex = (ushort)EdpOffset.HMI_Control_Board_Variability;
                if (dtmCompatData[(int)itemIndex] != driveCompatData[(int)itemIndex])
                {
                    PrepareCompatibilityData(itemIndex, dtmCompatData[(int)itemIndex], driveCompatData[(int)itemIndex]);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Test the compatibility information betwen device data and drive data
        /// </summary>
        /// <param name="deviceCompatData">Device Compatibility data</param>
        /// <param name="driveCompatData">Drive Data</param>
        /// <param name="showUserChoice">User choice</param>
        /// <returns>Returns true  if there is no mismatch between device Data and Drive Data</returns>
        private bool TestCompatibilityData(ushort[] deviceCompatData, ushort[] driveCompatData, ref bool specificMessage, ref bool showUserChoice)
        {
            bool retVal = true;

            // The order sets which differing field is met first. Any difference fails the whole
            // check, so the first one found only triggers the single mismatch message.
            ushort[] comparisIndex = new ushort[]{(ushort)EdpOffset.HMI_HMI_SubBoard_0_Variability,(ushort)EdpOffset.HMI_HMI_SubBoard_1_Variability,(ushort)EdpOffset.Card_2_Card_Type,
                (ushort)EdpOffset.Card_3_Card_Type,(ushort)EdpOffset.Card_4_Card_Type,(ushort)EdpOffset.Card_5_Card_Type,(ushort)EdpOffset.Card_Option_3_Card_Type,(ushort)EdpOffset.Card_Option_4_Card_Type,
                (ushort)EdpOffset.Power_Type_Of_Product,(ushort)EdpOffset.Option_Cabinet_IO_Card_Type,(ushort)EdpOffset.HMI_Control_Board_Variability,(ushort)EdpOffset.Power_Control_Board_Variability,
                (ushort)EdpOffset.Card_1_Card_Type};
            for (byte index = 0; index < comparisIndex.Length; index++)
            {
                int itemIndex = comparisIndex[index];
                // Stops early if the Number_Of_Rows offset appears in the list, and treats the
                // fields checked so far as matching.
                if (itemIndex == (int)EdpOffset.Number_Of_Rows)
                {
                    break;
                }

                if (deviceCompatData[itemIndex] != driveCompatData[itemIndex])
                {
                    PrepeareMessage(Properties.Resources.FWC_STMT_TITLE, Properties.Resources.Topology_Mismatch_Message);
                    return false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Update the Data of SafetyPassword with the device Data
        /// </summary>
        /// <param name="driveCompatData">Drive Data</param>
        private void UpdateSafetyPassword(ushort[] driveCompatData)
        {
            identificationTools.UpdatePasswordInModel(driveCompatData);
        }

        private void UpdateSafetyModuleVersion(ushort[] driveCompatData)
        {
            identificationTools.UpdateSafetyModuleVersion(driveCompatData);
        }
        /// <summary>
        /// It will update the Dynamic module data on user choice. 
        /// </summary>
        /// <param name="showUserChoice"></param>
        /// <param name="driveCompatData"></param>
        /// <param name="isDynamicTopologySupported"></param>
        /// <returns></returns>
        private bool UpdateDynamicModule(bool showUserChoice, ushort[] driveCompatData, ref bool isDynamicTopologySupported)
        {
            // Both infos come from the identification tools. The drive info's three slots are then
            // set from card types 2, 4 and option 3 of the drive data, or null if that data is
            // null.
            TopologyInfo driveTopologyInfo = identificationTools.GetDriveTopologyInfo();
            TopologyInfo dtmTopologyInfo = identificationTools.GetProjectTopologyInfo();

            ParametersManagerBrick extraDataPM = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(EXTRADATAPM);
            IAttribute ForwardSectionscenario = (extraDataPM?.GetElement(ForwardCompatibility)) as IAttribute;
            IAttribute ForwardSectionAtt = null;
            if (ForwardSectionscenario != null)
            {
                ForwardSectionAtt = ForwardSectionscenario;
            }
            driveTopologyInfo.SlotA = driveCompatData?[(int)EdpOffset.Card_2_Card_Type].ToString();
            driveTopologyInfo.SlotB = driveCompatData?[(int)EdpOffset.Card_4_Card_Type].ToString();
            driveTopologyInfo.SlotC = driveCompatData?[(int)EdpOffset.Card_Option_3_Card_Type].ToString();

            // With showUserChoice false nothing is shown and the result is false, with
            // isDynamicTopologySupported unchanged.
            bool retVal = showUserChoice;
            
            {

                if (showUserChoice)
                {
                    IAttribute firmwarecompParam = _systemDevice.ExtraDataParametersManager.GetAttribute(FIRMWARECOMPATIBILITY);

                    object[] retVal_2 = ((DeviceBrick)_deviceBrick).FunctionManager.DisplayComplexDialogBox("ModifyTopologyMismatch", dtmTopologyInfo, driveTopologyInfo);
                    // Continues only when the dialog returns at least two values and the first is
                    // an int equal to DialogBoxResult.Yes.
                    if ((retVal_2 != null) && (retVal_2.Length > 1 && (retVal_2[0] is int && ((int)retVal_2[0] == (int)DialogBoxResult.Yes))))
                    {
                        object[] SafetyModuleretVal = ((DeviceBrick)_deviceBrick).FunctionManager.DisplayComplexDialogBoxNoBorder("ModifyTopologySafetyDialogBox", false, MsgStyle.RETURNCANCEL);
                        // A safety dialog result other than "0" counts as confirmation. The
                        // dynamic update is then needed only if the firmware versions differ and
                        // the forward-compatibility flag is not true.
                        if (SafetyModuleretVal != null && SafetyModuleretVal[0].ToString() != "0")
                        {
                            if (driveTopologyInfo.FirmwareVersion == dtmTopologyInfo.FirmwareVersion)
                            {
                                isDynamicTopologySupported = false;
                            }
                            else
                            {
                                isDynamicTopologySupported = true;
                                if (ForwardSectionAtt != null)
                                {
                                    if (ForwardSectionAtt.AsBoolean())
                                    {
                                        isDynamicTopologySupported = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Declining the safety dialog resets FirmwareCompatibility to 0 and
                            // reports no update.
                            if (firmwarecompParam != null)
                            {
                                firmwarecompParam.ChangeFrom(this, 0, true);
                            }
                            retVal = false;
                            isDynamicTopologySupported = false;
                        }

                        if (syncAttribute != null)
                        {
                            // Even after confirmation, a synchronized device ("YES") rejects the
                            // update with an error. isDynamicTopologySupported keeps the value set
                            // above.
                            if (syncAttribute.AsString() == "YES")
                            {
                                retVal = false;
                                kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.Error_UpdateTopology);
                            }
                        }
                    }
                    else
                    {
                        // Declining or closing the modify dialog resets FirmwareCompatibility to
                        // 0; isDynamicTopologySupported is left as it was.
                        if (firmwarecompParam != null)
                        {
                            firmwarecompParam.ChangeFrom(this, 0, true);
                        }
                        retVal = false;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// The modal dialog receives the shared list (heading, message) and the OK style as its
        /// user data, and always shows its border.
        /// </summary>
        private void PrepeareMessage(string heading, string message)
        {
            if (messages != null)
            {
                messages.Clear();
                messages.Add(heading);
                messages.Add(message);
            }

            dialogBoxButtonStyle = DialogBoxUtility.DialogBoxStyle.OK;
            DisplayModalDialogBox("CompatHyperlinkConfirmationId", true, messages, dialogBoxButtonStyle);

        }

        /// <summary>
        /// Uses the first FunctionsManagerBrick the kernel provides and returns the first dialog
        /// result as an int. If there is no such brick, it returns 0 without showing anything.
        /// </summary>
        private int DisplayModalDialogBox(string panelId, bool showBorder, params object[] userData)
        {
            int result = 0;
            IList<FunctionsManagerBrick> functionManagerBricks = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
            if (functionManagerBricks.Count > 0)
            {
                FunctionsManagerBrick functionsManagerBrick = functionManagerBricks[0];
                result = (int)(showBorder ? functionsManagerBrick.DisplayComplexDialogBox(panelId, userData) : functionsManagerBrick.DisplayComplexDialogBoxNoBorder(panelId, userData))[0];
            }
            return result;
        }
        #endregion
    }
}
