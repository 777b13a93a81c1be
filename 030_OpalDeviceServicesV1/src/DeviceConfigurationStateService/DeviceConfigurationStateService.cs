/*
 * Runs as a background service that checks whether the drive's configuration still matches the
 * project and publishes the result. Each step reads two objects from the drive through the
 * protocols manager's ReadObjects service: a counter block holding reset, load and save counters,
 * and the drive's configuration signature. These are compared with the counters and signature
 * stored in the project's DeviceConfigStatePrm parameter. The outcome sets the dataset
 * configuration-state attribute and the DtmSynchronized attribute to "SYNC" or "NOSYNC". The
 * constructor resolves the parent device's extra-data attributes, and BeforeRun must complete
 * before DoOneStep because it resolves the configurations the checks dereference. The
 * IsEthSignatureDifferent flag, written by EthernetConfigSignatureService, forces "NOSYNC"
 * whenever it is set.
 */
using System;
using System.Globalization;
using System.Threading;
using ArchitectureLayer.Services;
using CommonDtmServices;
using CommonDtmShared;
using CommonDtmShared.Ethernet;
using DD.FM;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices;
using OpalDeviceServicesV1.Properties;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Services;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using CommonParameterTemplates;


namespace OpalDeviceServicesV1.DeviceConfigurationStateService
{
    /// <summary>
    /// DoOneStep is the per-iteration hook overridden from AsynchronousServiceLoop; BeforeRun and
    /// AfterRun bracket a run of the loop.
    /// </summary>
    public class DeviceConfigurationStateService : AsynchronousServiceLoop
    {
        /// <summary>
        /// Owning device: its ProtocolsManager performs the drive reads, and its ParentDevice
        /// supplies the extra-data attributes.
        /// </summary>
        private readonly IDeviceBrick _systemDevice;

        /// <summary>
        /// The service ID.
        /// </summary>
        private const string ServiceID = "DeviceConfigurationStateService";
        /// <summary>
        /// Receives the string "SYNC" or "NOSYNC" each time a check reaches a verdict.
        /// </summary>
        protected const string DtmSynchronized = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DtmSynchronized|ATB#value";
        /// <summary>
        /// Same path that EthernetConfigSignatureService writes; when this flag is true, every
        /// branch that would otherwise report a match reports "NOSYNC" instead.
        /// </summary>
        protected const string IsEthSignatureDifferentPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsEthSignatureDifferent";
        /// <summary>
        /// Read and then cleared by the signature check; together with the sync state, it decides
        /// whether the motor-parameter warning dialog is shown.
        /// </summary>
        protected const string IsMotorParamChanged = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#IsMotorParamterChanged|ATB#value";
        private const string UploadDoneOnce = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#UploadDoneOnce";

        /// <summary>
        /// Attribute which indicates whether the drive config is synchronized with the device
        /// </summary>
        protected const string Synchronized = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>
        /// Set only when the owner is a concrete DeviceBrick, otherwise null; it is handed to
        /// OpalComputeDynamicSignature and used for the Sercos lookup.
        /// </summary>
        private DeviceBrick currentDeviceBrick;
        private IDeviceBrick parentDeviceBrick;
        private IParametersManagerPort devicePm;
        /// <summary>
        /// The "DeviceParameters" model; it stays null when the owner has no parameters manager,
        /// and BeforeRun dereferences it.
        /// </summary>
        private readonly IModel deviceModel;
        private ParametersManagerBrick _environmentPm;
        private IAttribute dtmSynchonized;
        private IAttribute isMotorParameterChanged;
        /// <summary>
        /// Resolved in BeforeRun from the environment parameters manager; its
        /// DEVICE_DATASET_CONFIG_STATE "value" attribute is set true when the drive differs from
        /// the project and false when it matches.
        /// </summary>
        private IConfiguration deviceStatesConfig;
        /// <summary>
        /// Resolved in BeforeRun from the device model; its "DeviceConfigStatePrm" parameter holds
        /// the stored counters and signatures that the drive is compared against.
        /// </summary>
        private IConfiguration deviceStateConfiguration;
        private const string DeviceStateManagementConfiguration = "DeviceConfigStateManagement";
        protected const string DEVICE_DATASET_CONFIG_STATE = "DeviceDataSetConfigurationState";
        /// <summary>
        /// Key passed to the kernel's ElementsProvider to obtain the environment
        /// ParametersManagerBrick.
        /// </summary>
        private const string EXTRADATA_PARAMETERMODEL_PATH = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private const string ReadObjectsActionID = "ReadObjects";
        private const string DEVICE_STATES_CONFIG = "MDL#Environment|CFG#DeviceStates";

        private const string DriveFirmware = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";

        private IAttribute isEthSignatureDifferentAttribute;
        private IAttribute _uploadDoneOnceAttribute;
        private IAttribute _downgradedComAtt;
        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";

        /// <summary>
        /// A value equal to "Embeded" selects the embedded Ethernet board type when the dynamic
        /// signature is computed.
        /// </summary>
        private const string ETHERNET_TYPE = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
        private IAttribute ethernetType;

        /// <summary>
        /// initialize devices configuration state service newly created instance of the <see cref="DeviceConfigurationStateService"/> class
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public DeviceConfigurationStateService(IDeviceBrick serviceOwner)
            : base(ServiceID, serviceOwner)
        {
            _systemDevice = serviceOwner;

            DeviceBrick deviceBrick = serviceOwner as DeviceBrick;
            if (deviceBrick != null)
            {
                currentDeviceBrick = deviceBrick;
            }

            // The parent device and its ExtraDataParametersManager must exist when the service is
            // constructed, because every lookup below dereferences them. A lookup yields null when
            // the element is missing or is not an IAttribute.
            parentDeviceBrick = _systemDevice.ParentDevice;
            devicePm = _systemDevice.ParametersManager;
            if (devicePm != null)
            {
                // Left null when the owner has no parameters manager.
                deviceModel = devicePm.GetModel("DeviceParameters");
            }
            dtmSynchonized = parentDeviceBrick.ExtraDataParametersManager.GetElement(DtmSynchronized) as IAttribute;
            isEthSignatureDifferentAttribute = parentDeviceBrick.ExtraDataParametersManager.GetElement(IsEthSignatureDifferentPath) as IAttribute;
            ethernetType = parentDeviceBrick.ExtraDataParametersManager.GetElement(ETHERNET_TYPE) as IAttribute;
            _uploadDoneOnceAttribute = parentDeviceBrick.ExtraDataParametersManager.GetElement(UploadDoneOnce) as IAttribute;
            _downgradedComAtt = parentDeviceBrick.ExtraDataParametersManager.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
            isMotorParameterChanged = parentDeviceBrick.ExtraDataParametersManager.GetElement(IsMotorParamChanged) as IAttribute;
        }

        /// <summary>
        /// returns the downgraded drive attribute status
        /// </summary>
        /// <returns>returns true if downgraded com</returns>
        private bool DowngradedCom()
        {
            // Re-reads the attribute from the parent on each call rather than using the cached
            // field; it returns false when either the parent or the attribute is missing.
            bool returnValue = false;
            if (parentDeviceBrick != null)
            {
                IAttribute downgradedComAtt = parentDeviceBrick.ExtraDataParametersManager.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
                if (downgradedComAtt != null)
                {
                    returnValue = downgradedComAtt.AsBoolean();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Performs the action before service execution end.
        /// </summary>
        /// <param name="arguments">Additionnal arguments.</param>
        /// <returns>True if no problem has been encountered.</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // Resolves the configurations DoOneStep relies on, so this must run before the first
            // step. deviceModel must be non-null at this point.
            _environmentPm = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATA_PARAMETERMODEL_PATH);
            deviceStateConfiguration = deviceModel.GetConfiguration(DeviceStateManagementConfiguration);
            // Becomes null if the element is missing or is not an IConfiguration; both checks
            // dereference it.
            deviceStatesConfig = _environmentPm.GetElement(DEVICE_STATES_CONFIG) as IConfiguration;
            return true;
        }

        /// <summary>
        /// Do this method content.
        /// </summary>
        protected override void DoOneStep()
        {
            if (_systemDevice != null)
            {
                parentDeviceBrick.ParametersManager.GetAttribute(DriveFirmware);
            }

            bool downgradedCom = _downgradedComAtt.AsBoolean();

            if (_uploadDoneOnceAttribute != null)
            {
                bool uploadDone = _uploadDoneOnceAttribute.AsBoolean();
            }

            // Exceptions raised by the check are caught here and do not propagate out of
            // DoOneStep, so a failed read leaves the published state unchanged for this step.
            try
            {
                this.CheckDeviceConfigState();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Check if the device  parameter configuration state
        /// </summary>
        private void CheckDeviceSignatureState()
        {
            // True only when a parent exists and has a synchronous "ParametersManagerServices"
            // service; the flag query below and the flag reset both depend on it.
            bool kernelAddIn = parentDeviceBrick != null && parentDeviceBrick.SynchronousServiceExists("ParametersManagerServices");

            bool isSignatureRegenerated = false;

            if (kernelAddIn)
            {
                object[] parameters = new object[] { PMServicesType.DTM_MODE_AVAILABLE, "GetSignatureFlag" };
                object[] results = parentDeviceBrick.ExecuteSynchronousDeviceService("ParametersManagerServices", parameters);
                // Only a boolean true in the first result slot marks the signature as regenerated;
                // a null, empty or non-boolean result leaves it false.
                if (results != null && results.Length > 0 && results[0] is bool && (bool)results[0])
                {
                    isSignatureRegenerated = (bool)results[0];
                }
            }

            CommonParameterTemplates.DeviceConfigStateParameters deviceConfigStateParam = null;
            // Requires deviceStatesConfig to have been resolved in BeforeRun.
            IAttribute deviceConfigStateAttribute = deviceStatesConfig.GetParameter(DEVICE_DATASET_CONFIG_STATE).GetAttribute("value");
            CommonDtmShared.Ethernet.CommonEthernetInfo.AdvancedBoardType advBoardType = CommonEthernetInfo.AdvancedBoardType.None;

            // Each null-conditional step yields null if the model, configuration, parameter or
            // attribute is missing or not an IExtendedAttribute. In that case the board type stays
            // None unless the Ethernet type changes it below.
            var com = deviceModel?.GetConfiguration("RAM")?.GetParameter("O1CT")?.GetAttribute("Value") as IExtendedAttribute;
            if (com != null && string.Equals(com.AsString(), "ADV", StringComparison.OrdinalIgnoreCase))
            {
                advBoardType = CommonEthernetInfo.AdvancedBoardType.Option;
            }

            // The embedded Ethernet type takes precedence over the option board, except when the
            // drive reports Sercos support, which resets the board type to None.
            if (ethernetType != null && ethernetType.AsString().Equals("Embeded"))
            {
                advBoardType = CommonEthernetInfo.AdvancedBoardType.Embedded;
                if (currentDeviceBrick != null && currentDeviceBrick.ParentDevice != null)
                {
                    IAttribute sercosPresentAttr = currentDeviceBrick.ParentDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#Sercos_Current|PRM#Sercos_Identification|ATB#Sercos_SercosSupported");
                    // The comparison is an exact, case-sensitive match against "YES".
                    if (sercosPresentAttr != null && sercosPresentAttr.AsString() == "YES")
                    {
                        advBoardType = CommonEthernetInfo.AdvancedBoardType.None;
                    }
                }
            }

            // The board type chosen above is passed to the signature computation, so for example
            // an embedded board with Sercos support is computed as None.
            OpalComputeDynamicSignature computeDynSign = new OpalComputeDynamicSignature(currentDeviceBrick, advBoardType);
            if (deviceStateConfiguration != null)
            {
                deviceConfigStateParam = deviceStateConfiguration.GetParameter("DeviceConfigStatePrm") as CommonParameterTemplates.DeviceConfigStateParameters;
                string dynSignatureStr = string.Empty;

                if (deviceConfigStateParam != null)
                {
                    dynSignatureStr = deviceConfigStateParam.GetAttributeValue("DynamicSignature");
                    // The non-short-circuit | evaluates both operands. A recompute happens when
                    // the stored signature is empty or the service reported a regeneration: with
                    // stored "" and flag false it recomputes, and with stored "0A-1B" and flag
                    // false it keeps the stored value.
                    if (string.IsNullOrEmpty(dynSignatureStr) | isSignatureRegenerated)
                    {
                        if (kernelAddIn)
                        {
                            // Resets the service's flag to false before recomputing, so the next
                            // step does not recompute again unless the flag is raised anew.
                            object[] parameters = new object[] { PMServicesType.DTM_MODE_AVAILABLE, "UpdateSignatureFlag", false };
                            parentDeviceBrick.ExecuteSynchronousDeviceService("ParametersManagerServices", parameters);
                        }

                        // BitConverter.ToString gives uppercase hex pairs joined by hyphens, for
                        // example bytes {0x0A, 0xFF} become "0A-FF". If the build returns null,
                        // the previously read value is written back unchanged.
                        byte[] signature = computeDynSign.BuildFileSignature();
                        if (signature != null)
                        {
                            dynSignatureStr = BitConverter.ToString(signature);
                        }

                        if (deviceConfigStateParam != null)
                        {
                            deviceConfigStateParam.SetAttributeValue("DynamicSignature", dynSignatureStr);
                        }
                    }
                }
            }

            // Getting data transfer signatures and counters
            object[] serviceResults = null;
            // Requests only the general-state object, whose value is compared directly with the
            // stored dynamic signature.
            object[] args = new object[]
            {
                (ushort)TRA_GenericLibraryDefinition.DriveTransportObjID.ENG_DSCgeneralState
            };

            // No read happens while the protocols manager is missing or in timeout; serviceResults
            // then stays null and nothing is changed.
            if (_systemDevice.ProtocolsManager != null && !_systemDevice.ProtocolsManager.IsInTimeout())
            {
                serviceResults = _systemDevice.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, args);
            }

            // The result layout the code relies on is: slot 0 is a boolean success flag and slot 1
            // is the ReadObjectResult array.
            if (serviceResults != null && serviceResults.Length > 0 && (bool)serviceResults[0])
            {
                DriveTransportServices.DriveTransportTypes.ReadObjectResult[] results = (DriveTransportServices.DriveTransportTypes.ReadObjectResult[])serviceResults[1];
                if (results != null)
                {
                    byte[] configData = results[0].value;
                    // Only payloads of at least 16 bytes are compared; shorter or null payloads
                    // leave every state untouched.
                    if (configData != null && configData.Length > 15)
                    {
                        // This uses the same hyphenated hex format as the stored DynamicSignature,
                        // so equal bytes give equal strings.
                        string dynamicSignatureStr = BitConverter.ToString(configData);
                        if (deviceConfigStateParam != null && dynamicSignatureStr.Equals(deviceConfigStateParam.DynamicSignature))
                        {
                            // On a match the state is cleared, "SYNC" is published, and the method
                            // returns before the motor flag is touched.
                            deviceConfigStateAttribute.ChangeFrom(this, false, true);
                            dtmSynchonized.ChangeFromString(this, "SYNC", true);
                            return;
                        }

                        // The warning appears only on a transition from in-sync, with the motor
                        // flag set, and only while the kernel is online. Starting it on a new
                        // thread means this step does not wait for the dialog to close.
                        if (!deviceConfigStateAttribute.AsBoolean() && isMotorParameterChanged.AsBoolean() && this._systemDevice != null && this._systemDevice.Kernel != null && this._systemDevice.Kernel.DtmMode == KernelInterfaces.Architecture.DtmMode.Online)
                        {
                            new Thread(ShowMessage).Start();
                        }

                        // Clearing the motor flag and setting the state to true means a later
                        // mismatch fails the first two conditions above, so the dialog is not
                        // repeated.
                        isMotorParameterChanged.ChangeFrom(this, false, true);
                        deviceConfigStateAttribute.ChangeFrom(this, true, true);
                        dtmSynchonized.ChangeFromString(this, "NOSYNC", true);
                    }
                }
            }
        }

        private void ShowMessage()
        {
            // The dialog needs a concrete DeviceBrick with a FunctionManager; otherwise nothing is
            // shown.
            DeviceBrick deviceBrick = this._systemDevice as DeviceBrick;

            if (deviceBrick != null && deviceBrick.FunctionManager != null)
            {
                CultureInfo culture = this.kernel.ServicesManager.GetUICulture();
                if (culture != null)
                {
                    // Resources.Culture is set to the UI culture so the resource strings read
                    // below come back in that language.
                    Resources.Culture = culture;
                }

                MsgConf conf = new MsgConf(MsgIco.Warning, MsgStyle.SystemModal, MsgBt.BTOk_Ok, Resources.WRITE_VALUE);             
                // The three resource strings are passed as the dialog's lines in this order.
                System.Collections.Generic.List<string> infos = new System.Collections.Generic.List<string>();
                infos.Add(Resources.MOTOR_PARM_APPLIED);
                infos.Add(Resources.DTM_NOT_IN_SYNC);
                infos.Add(Resources.REFRESH_CONFIGURATION);
                deviceBrick.FunctionManager.DisplayMessageDialogBox(conf, infos);
            }
        }

        /// <summary>
        /// Check if the device configuration state is up to date on drive
        /// </summary>
        private void CheckDeviceConfigState()
        {
            // Getting data transfer signatures and counters
            object[] serviceResults = null;
            // Two objects are requested. The code reads results[0] as the counter block and
            // results[1] as the drive's configuration signature, matching the request order.
            object[] args = new object[]
            {
                (ushort)TRA_GenericLibraryDefinition.DriveTransportObjID.FTP_SrvInfoWrk, (ushort)TRA_GenericLibraryDefinition.DriveTransportObjID.ENG_DSCgeneralState
            };

            if (_systemDevice.ProtocolsManager != null && !_systemDevice.ProtocolsManager.IsInTimeout())
            {
                serviceResults = _systemDevice.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, args);
            }

            if (serviceResults != null && serviceResults.Length > 0 && (bool)serviceResults[0])
            {
                DriveTransportServices.DriveTransportTypes.ReadObjectResult[] results = (DriveTransportServices.DriveTransportTypes.ReadObjectResult[])serviceResults[1];
                if (results != null)
                {
                    byte[] configData = results[0].value;
                    if (deviceStateConfiguration != null)
                    {
                        // At least 9 bytes of counter data are required; anything shorter leaves
                        // the published state unchanged.
                        if (configData != null && configData.Length >= 9)
                        {
                            CommonParameterTemplates.DeviceConfigStateParameters deviceConfigStateParamConf = deviceStateConfiguration.GetParameter("DeviceConfigStatePrm") as CommonParameterTemplates.DeviceConfigStateParameters;
                            if (deviceConfigStateParamConf != null)
                            {
                                // Copies SERCOS_CAL_FILE_CNTSTATUS_1 bytes from the start of the
                                // block; that length must not exceed configData's length and must
                                // cover the 6 bytes read below.
                                byte[] configCounterData = new byte[(int)TRA_GenericLibraryDefinition.LengthInfo.SERCOS_CAL_FILE_CNTSTATUS_1];
                                Array.Copy(configData, 0, configCounterData, 0, (int)TRA_GenericLibraryDefinition.LengthInfo.SERCOS_CAL_FILE_CNTSTATUS_1);
                                // The copied bytes pass through
                                // DriveFunctionsUtility.SwapAlternateBytes before the counters are
                                // read. The swapped array is also what
                                // IsDriveCounterAtDefaultValue receives.
                                configCounterData = DriveFunctionsUtility.SwapAlternateBytes(configCounterData);

                                // Counters are 16-bit words at offsets 0, 2 and 4. For example, on
                                // a little-endian host the swapped bytes 05 00 02 00 07 00 give
                                // reset 5, load 2 and save 7.
                                ushort resetCounter = BitConverter.ToUInt16(configCounterData, 0);
                                ushort loadCounter = BitConverter.ToUInt16(configCounterData, 2);
                                ushort saveCounter = BitConverter.ToUInt16(configCounterData, 4);
                                IAttribute deviceConfigStateAttribute = deviceStatesConfig.GetParameter(DEVICE_DATASET_CONFIG_STATE).GetAttribute("value");

                                // Hex string of the drive's signature object, in the same format
                                // as the stored ConfigSignature.
                                string dynamicSignatureStr = BitConverter.ToString(results[1].value);

                                // This branch handles the case where the drive's counters are all
                                // zero while the stored counters are not at their default. It runs
                                // only when a stored signature exists.
                                if (IsDriveCounterAtDefaultValue(configCounterData, deviceConfigStateParamConf) && deviceConfigStateParamConf.ConfigSignature != null)
                                {
                                    // The drive is considered in sync if its signature matches the
                                    // stored one or all stored counters are zero, provided no
                                    // Ethernet signature difference is flagged.
                                    if ((dynamicSignatureStr.Equals(deviceConfigStateParamConf.ConfigSignature) || IsProjectAtDriveDefault(deviceConfigStateParamConf)) && !isEthSignatureDifferentAttribute.AsBoolean())
                                    {
                                        deviceConfigStateAttribute.ChangeFrom(this, false, true);
                                        dtmSynchonized.ChangeFromString(this, "SYNC", true);
                                        // Stores the drive's signature so later steps can match
                                        // through the signature test below.
                                        deviceConfigStateParamConf.SetAttributeValue("ConfigSignature", dynamicSignatureStr, true);
                                        return;
                                    }

                                    deviceConfigStateAttribute.ChangeFrom(this, true, true);
                                    dtmSynchonized.ChangeFromString(this, "NOSYNC", true);
                                    return;
                                }

                                // A stored, non-empty signature equal to the drive's gives "SYNC"
                                // without comparing counters.
                                if (!string.IsNullOrEmpty(deviceConfigStateParamConf.ConfigSignature) && deviceConfigStateParamConf.ConfigSignature.Equals(dynamicSignatureStr) && !isEthSignatureDifferentAttribute.AsBoolean())
                                {
                                    deviceConfigStateAttribute.ChangeFrom(this, false, true);
                                    dtmSynchonized.ChangeFromString(this, "SYNC", true);
                                    return;
                                }

                                // Counters are compared in the order reset, load, save, and the
                                // first difference is enough. For example, stored 3/1/4 against
                                // drive 3/2/4 differs on the load counter.
                                bool isCounterDifferent = false;
                                if (deviceConfigStateParamConf != null)
                                {
                                    if (resetCounter != deviceConfigStateParamConf.ConfigResetCounter)
                                    {
                                        isCounterDifferent = true;
                                    }
                                    else if (loadCounter != deviceConfigStateParamConf.ConfigLoadedCounter)
                                    {
                                        isCounterDifferent = true;
                                    }
                                    else if (saveCounter != deviceConfigStateParamConf.ConfigSavedCounter)
                                    {
                                        isCounterDifferent = true;
                                    }
                                }

                                // An Ethernet signature difference forces "NOSYNC" even when all
                                // counters are equal.
                                if (isCounterDifferent || isEthSignatureDifferentAttribute.AsBoolean())
                                {
                                    deviceConfigStateAttribute.ChangeFrom(this, true, true);
                                    dtmSynchonized.ChangeFromString(this, "NOSYNC", true);
                                    return;
                                }

                                // Equal counters with no Ethernet difference count as in sync even
                                // though the signatures differed. For example, stored counters
                                // 3/1/4 against drive 3/1/4 with an empty stored signature give
                                // "SYNC".
                                deviceConfigStateAttribute.ChangeFrom(this, false, true);
                                dtmSynchonized.ChangeFromString(this, "SYNC", true);

                                // The drive's signature is then adopted, so the next step matches
                                // on signature alone.
                                if (!string.IsNullOrEmpty(dynamicSignatureStr))
                                {
                                    if (deviceConfigStateParamConf != null)
                                    {
                                        deviceConfigStateParamConf.SetAttributeValue("ConfigSignature", dynamicSignatureStr, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool IsProjectAtDriveDefault(CommonParameterTemplates.DeviceConfigStateParameters deviceConfigStateParameters)
        {
            // True only when all three stored counters are zero.
            return deviceConfigStateParameters.ConfigSavedCounter == 0 && deviceConfigStateParameters.ConfigLoadedCounter == 0 && deviceConfigStateParameters.ConfigResetCounter == 0;
        }

        private bool IsDriveCounterAtDefaultValue(byte[] ConfigCounterValues, CommonParameterTemplates.DeviceConfigStateParameters param)
        {
            // Returns false immediately when the stored counters are at their default, as reported
            // by the parameter itself.
            if (param.AreCountersAtDefaultValue())
            {
                return false;
            }

            ushort resetCounter = BitConverter.ToUInt16(ConfigCounterValues, 0);
            ushort loadCounter = BitConverter.ToUInt16(ConfigCounterValues, 2);
            ushort saveCounter = BitConverter.ToUInt16(ConfigCounterValues, 4);

            // Because ushort values are never below zero, all-zero drive counters always satisfy
            // the outer test. The result is therefore true exactly when the drive's three counters
            // are 0: stored 3/1/4 against drive 0/0/0 gives true, and against drive 0/1/0 gives
            // false.
            if (param.ConfigResetCounter >= resetCounter || param.ConfigLoadedCounter >= loadCounter || param.ConfigSavedCounter >= saveCounter)
            {
                if (resetCounter == 0 && loadCounter == 0 && saveCounter == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Performs the action after service execution end.
        /// </summary>
        /// <param name="interupted">if set to <c>true</c> [interupted].</param>
        /// <returns>True if no problem has been encountered.</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Returns an empty array; this service produces no result for its caller.
            return new object[] { };
        }
    }
}
