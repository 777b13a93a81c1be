/*
 * Checks whether the firmware compatibility values of a connected drive agree with those in the
 * device configuration, and disconnects when they do not. LaunchCompatibilityCheck finds the root
 * and system devices, then compares the VGP and VFD values read from the drive with the values
 * held in the RAM configuration. It stores the outcome in InconsistentMode. ShowQuestionBox later
 * shows a dialog through the first functions manager brick and then calls CompatDisconnect.
 * CompatDisconnect stops a running drive, waits for state changes by polling with timers and the
 * nested StatusChecker, and asks for the disconnect. The VGP and VFD read addresses are taken once
 * in the constructor, and the HMIS lookups are cached in fields on their first use.
 */
namespace OpalProtocolServices.Common
{
    using System;
    using System.Collections.Generic;
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Services;
    using DD.FM.Architecture;
    using RENLAVO.SysDev.Architecture;
    using DriveTransportServices.DriveTransportTypes;
    using OpalProtocolServices.Common.CompatibilityDialogBoxes;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;
    using OpalProtocolServices.Properties;
    using System.Threading;

    public class CompatibilityMonitoring : IAsynchronousServiceLauncher
    {
        /// <summary>
        /// Device this instance was built for. It supplies the kernel, the parameter addresses and
        /// the protocol used for reads from the drive.
        /// </summary>
        private DeviceBrick currentDevice;
        private const int _UserChoiceIndex = 0;

        /// <summary>
        /// The RAM configuration, provider and HMIS parameter are filled lazily by IsMotorInFlux or
        /// IsMotorInDCB and reused after that.
        /// </summary>
        private IConfiguration ramConf;
        private ParametersManagerBrick provider;
        /// <summary>
        /// Set by LaunchCompatibilityCheck. CompatDisconnect and the command state helpers
        /// dereference it, so that check must run first.
        /// </summary>
        private DeviceBrick rootDevice;
        /// <summary>
        /// Set only when the root device is a SystemDeviceBrick. Otherwise it stays null, and
        /// GetConnectedAttribute and CompatDisconnect would dereference null.
        /// </summary>
        private SystemDeviceBrick systemDevice;
        private IParameter hmisParameter;
        private IParameter fluParameter;
        private IParameter adcParameter;
        private IAttribute connectionStatus;
        private IAttribute isDisconnectDueToFirmwareInconsistencyAtt;

        /// <summary>
        /// Holds "" when no mismatch was found, or else _DRIVE_INCONSISTENT or _DEVICE_INCONSISTENT
        /// as set by CheckVFDCChange.
        /// </summary>
        private string inconsistentMode = "";
        protected readonly IModel deviceModel;

        #region constants

        private const string _FunctionNameDisplayComplexDialogBox = "DisplayComplexDialogBox";
        private const string _ErrorMsgCanNotGetAFunctionsManagerBrick = "{0}-{1} : can not get a functions manager brick";
        /// <summary>
        /// Read addresses of the VGP and VFD parameters on the drive. They stay 0 when their
        /// attribute is missing at construction.
        /// </summary>
        public ushort _VGPParameterAddress;
        public ushort _VFDParameterAddress;
        /// <summary>
        /// Last VGP and VFD values taken from the configuration. GetDeviceCompatData keeps the
        /// previous values when an attribute is missing.
        /// </summary>
        public uint _VGPParameterValue;
        public uint _VFDParameterValue;
        private const string PATH_CURRENT_DRIVE_IDENTIFICATION = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|";
        public const string _VFDPath = "MDL#DeviceParameters|CFG#RAM|PRM#VFD|ATB#Value";
        public const string _VGPPath = "MDL#DeviceParameters|CFG#RAM|PRM#VGP|ATB#Value";
        public const string _VGPPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#VGP|ATB#mbAddress";
        public const string _VFDPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#VFD|ATB#mbAddress";
        /// <summary>
        /// Paths join model, configuration, parameter and attribute names. This one reaches the
        /// same attribute as
        /// GetModel(DEVICE_PARAMETERS).GetConfiguration(RAM_CONFIGURATION).GetParameter(HMIS_PARAMETER_NAME).GetAttribute(VALUE_ATTRIBUTE).
        /// </summary>
        public const string HMIS_VALUE_ATTRIBUTE = "MDL#DeviceParameters|CFG#RAM|PRM#HMIS|ATB#Value";
        private const string HMIS_PATH = "MDL#DeviceParameters|CFG#RAM|PRM#HMIS|ATB#Value";
        public const string BRICK_PATH = "OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string DEVICE_PARAMETERS = "DeviceParameters";
        private const string MODEL_PATH = "OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string HMIS_PARAMETER_NAME = "HMIS";
        private const string VALUE_ATTRIBUTE = "Value";
        private const string FACTORY_VALUE_ATTRIBUTE = "FactoryValue";
        private const string FLU_PARAMETER_NAME = "FLU";
        private const string ADC_PARAMETER_NAME = "ADC";
        private const string DC_CURRENT_INJECTION = "DCB";
        private const string RAM_CONFIGURATION = "RAM";
        private const string ATTRIBUTE_DRIVE_VGP = "ATB#Drive_VGP";
        private const string ATTRIBUTE_COMMAND_FORCED_LOCAL = "MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state";
        private const string ATTRIBUTE_COMMAND_CONNECT = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Connect|ATB#command.state";
        private const string ATTRIBUTE_COMMAND_IS_CONNECTED = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";
        private const string ATTRIBUTE_COMMAND_RUN_STATE = "MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state";
        private const string ATTRIBUTE_COMMAND_STOP_STATE = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state";
        private const string ATTRIBUTE_COMMAND_DISCONNECT = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state";
        private const string ATTRIBUTE_COMMAND_RUNCOMAND_ENABALED = "MDL#Environment|CFG#ATVCommandState|PRM#State_RunCommandEnabled|ATB#command.state";
        private const string ATTRIBUTE_COMMAND_RUN_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_RunAllowed|ATB#command.state";
        private const string IS_DISCONNECT_DUE_TO_FIRMWARE_INCONSISTENCY_PATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#WarningStates|PRM#IsDisconnectDueToFirmwareInconsistency|ATB#value";

        public const byte destinationAddress = 0x01;
        private const string readObjectCommunicationServiceId = "IocReadObject";
        private const byte nbObject = 0x01;
        private const byte totalObjectsSize = 0x02;
        public const byte portId = 0x00;
        private const string readPassActionId = "ReadPasswordOnline";
        private Thread waitThread = null;
        private const string _DRIVE_INCONSISTENT = "DRIVE_INCONSISTENT";
        private const string _DEVICE_INCONSISTENT = "DEVICE_INCONSISTENT";
        /// <summary>
        /// Milliseconds, so 30 seconds, that WaitTheStateChange waits before it gives up.
        /// </summary>
        private const int StateChangeTimeout = 30000;
        private const string VGPPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_VGP";
        #endregion

        private IKernel kernel;

        /// <summary>
        /// Creates an instance of the check firmware / compact Device 
        /// </summary>
        /// <param name="currentDevice">device for which the provider is instanciated.</param>
        public CompatibilityMonitoring(DeviceBrick currentDevice)
        {
            this.currentDevice = currentDevice;
            // The kernel is captured once, and later element lookups and dialog display go through
            // it.
            this.kernel = this.currentDevice.Kernel;

            UInt16Attribute vgpAttribute = null;
            UInt16Attribute vfdAttribute = null;

            this.deviceModel = currentDevice.ParametersManager.GetModel(DEVICE_PARAMETERS);

            var vgpAttributeTemp = this.currentDevice.ParametersManager.GetAttribute(_VGPPathAdress) as UInt16Attribute;
            if (vgpAttributeTemp != null)
            {
                vgpAttribute = vgpAttributeTemp;
            }

            var vfdAttributeTemp = this.currentDevice.ParametersManager.GetAttribute(_VFDPathAdress) as UInt16Attribute;
            if (vfdAttributeTemp != null)
            {
                vfdAttribute = vfdAttributeTemp;
            }

            if (vgpAttribute != null)
            {
                // The address attribute is read as text and parsed. A value that is not a valid
                // 16-bit unsigned number makes UInt16.Parse throw, which aborts construction.
                this._VGPParameterAddress = UInt16.Parse(vgpAttribute.AsString());
            }

            if (vfdAttribute != null)
            {
                this._VFDParameterAddress = UInt16.Parse(vfdAttribute.AsString());
            }
        }

        public string ServiceID
        {
            get;
            set;
        }

        public string InconsistentMode
        {
            get
            {
                return this.inconsistentMode;
            }

            set
            {
                this.inconsistentMode = value;
            }
        }

        public void LaunchCompatibilityMonitoring()
        {
        }

        /// <summary>
        /// Must run before ShowQuestionBox, because that method's disconnect path relies on
        /// rootDevice and systemDevice, which are set here.
        /// </summary>
        public void LaunchCompatibilityCheck()
        {
            IDeviceBrick test = this.currentDevice;
            // Climbs ParentDevice links up to the top. It stops on null or on a device that is its
            // own parent, so a self-referencing root does not loop.
            while (test.ParentDevice != null && test.ParentDevice != test)
            {
                test = test.ParentDevice;
            }

            var bakTemp = test as DeviceBrick;
            if (bakTemp != null)
            {
                this.rootDevice = bakTemp;
            }

            var sysdevtemp = this.rootDevice as SystemDeviceBrick;
            if (sysdevtemp != null)
            {
                this.systemDevice = sysdevtemp;
            }

            // Only the comparison outcome is kept. The raw drive and device values end up in the
            // public value fields.
            this.inconsistentMode = this.CheckVFDCChange();
        }

        /// <summary>
        /// Always shows the dialog and then disconnects, whatever the mode. When the mode is "", no
        /// case matches and the text list stays empty. The method always returns true.
        /// </summary>
        public bool ShowQuestionBox()
        {
            DialogBoxUtility.DialogBoxStyle buttonsStyle = DialogBoxUtility.DialogBoxStyle.OK;

            IList<string> texts = new List<string>();
            // These calls fill the cached provider, RAM configuration and HMIS parameter. Their
            // boolean results are not used here.
            this.IsMotorInDCB();
            this.IsMotorInFlux();

            switch (this.inconsistentMode)
            {
                case _DRIVE_INCONSISTENT:
                    texts.Add(Resources.FWC_STMT_TITLE);
                    texts.Add(Resources.FWC_STMT_CONNECTED_DRIVE_INCONSISTENT);
                    buttonsStyle = DialogBoxUtility.DialogBoxStyle.OK;
                    break;
                case _DEVICE_INCONSISTENT:
                    texts.Add(Resources.FWC_STMT_TITLE);
                    texts.Add(Resources.FWC_STMT_CONNECTED_DEVICE_INCONSISTENT);
                    buttonsStyle = DialogBoxUtility.DialogBoxStyle.OK;
                    break;
            }

            // The texts list and button style become the params array passed on as dialog user
            // data. The returned choice is not used.
            DisplayModalDialogBox("CompatConfirmationId", texts, buttonsStyle);
            this.CompatDisconnect();
            return true;
        }

        /// <summary>
        /// Returns a two-element array: a success flag at index 0 and the value at index 1. It
        /// defaults to {false, 0}. No read is attempted while the protocol manager reports a
        /// timeout.
        /// </summary>
        private object[] ReadParameterValue(ushort paramMbaddress)
        {
            uint paramValue = 0;
            object[] result = { false, paramValue };

            if (this.currentDevice != null && !this.currentDevice.ProtocolsManager.IsInTimeout())
            {
                object[] data = this.currentDevice.ProtocolsManager.ExecuteCommunicationService(
                  "ReadParamsNonCons",
                  new object[] { paramMbaddress });
                // The service reply must be exactly {true, ReadParamResult[]}. Only the first
                // entry of that array is taken as the value.
                if (data != null && data.Length == 2 && data[0] is bool && (bool)data[0])
                {
                    ReadParamResult[] paramList = (ReadParamResult[])data[1];
                    if (paramList != null)
                    {
                        paramValue = paramList[0].value;
                        result[0] = true;
                        result[1] = paramValue;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Compares the current HMIS text value with "FLU". It shares its lazy lookups with
        /// IsMotorInDCB, so whichever runs first fills them.
        /// </summary>
        private bool IsMotorInFlux()
        {

            if (this.provider == null)
            {
                this.provider = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            }
            // The RAM configuration is fetched only once a provider exists. If no provider is
            // found, ramConf stays null and the HMIS lookup below dereferences it.
            if (this.provider != null && this.ramConf == null)
            {
                this.ramConf = this.provider.GetModel(DEVICE_PARAMETERS).GetConfiguration(RAM_CONFIGURATION);
            }
            if (this.hmisParameter == null)
            {
                this.hmisParameter = this.ramConf.GetParameter(HMIS_PARAMETER_NAME);
            }           
                return this.hmisParameter.GetAttribute(VALUE_ATTRIBUTE).AsString().Equals(FLU_PARAMETER_NAME);                      
        }
  
        /// <summary>
        /// Same lookup chain as IsMotorInFlux, but the HMIS text is compared with "DCB".
        /// </summary>
        private bool IsMotorInDCB()
        {

            if (this.provider == null)
            {
                this.provider = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH);
            }
            if (this.provider != null && this.ramConf == null)
            {
                this.ramConf = this.provider.GetModel(DEVICE_PARAMETERS).GetConfiguration(RAM_CONFIGURATION);
            }
            if (this.hmisParameter == null)
            {
                this.hmisParameter = this.ramConf.GetParameter(HMIS_PARAMETER_NAME);
            }
            return this.hmisParameter.GetAttribute(VALUE_ATTRIBUTE).AsString().Equals(DC_CURRENT_INJECTION);
        }
        /// <summary>
        /// Uses only the first FunctionsManagerBrick found and returns 0 when there is none. The
        /// returned object array is cast to int at index 0, because result is still 0 when used as
        /// the index.
        /// </summary>
        public int DisplayModalDialogBox(string panelId, params object[] userData)
        {
            int result = 0;
            IList<FunctionsManagerBrick> functionsManagerBricks = this.kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
            if (functionsManagerBricks.Count > 0)
            {
                // retrieve the return from the function execution 
                result = (int)((object[])functionsManagerBricks[0].DisplayComplexDialogBox(panelId, userData))[result];
            }

            return result;
        }

        /// <summary>
        /// This method determines the inconsistency on vfc and vgp byt calling the two underlying method and comparing the values.
        /// </summary>
        /// <returns>return a string which tells if a sync problem is there are not.</returns>
        private string CheckVFDCChange()
        {
            string result = "";
            int hasDriveCompatData = 1; // Assuming the Drive has not changed the VGP/VFD value.
            uint[] DriveCompatData = new uint[2];
            uint[] DeviceCompatData = new uint[2];

            // Reads the value of the VGP/VFD from the drive and stores it in Drive Compat value.
            // The hasDriveCompatData value tells if the Drive value is read properly or not.
            if (hasDriveCompatData != 0 && this.GetDriveCompatData(ref DriveCompatData) && this.GetDeviceCompatData(ref DeviceCompatData))
            {
                // A device-side mismatch needs the configured VGP and VFD to exceed the drive's VGP
                // and VFD. For example, with device {5, 7} and drive {3, 6}, the result is
                // DEVICE_INCONSISTENT.
                if (DeviceCompatData[0] > DriveCompatData[0] && DeviceCompatData[1] > DriveCompatData[1])
                {
                    result = _DEVICE_INCONSISTENT;
                }
                else if (DriveCompatData[0] > DeviceCompatData[0] && DriveCompatData[1] > DeviceCompatData[1])
                {
                    result = _DRIVE_INCONSISTENT;
                }
            }

            return result;
        }        

        /// <summary>
        /// This method reads the VGP/VFD values from drive and tells if we are able to read them or not.
        /// </summary>
        /// <param name="driveCompatData">Array holding the value of the VFD/VGP param. Index 0 = VGP. Index 1 = VFD.</param>
        /// <returns>true if the param is obtained from the drive successfully. False otherwise.</returns>
        private bool GetDriveCompatData(ref uint[] driveCompatData)
        {
            bool result = false;
            uint paramVGPValue = 0;
            uint paramVFDValue = 0;

            object[] param_VGP = this.ReadParameterValue(this._VGPParameterAddress);
            if (param_VGP != null && param_VGP.Length != 0 && ((bool)param_VGP[0]))
            {
                paramVGPValue = (uint)param_VGP[1];
                // Set true after the VGP read, but a failed VFD read below resets it. True
                // therefore means both reads succeeded.
                result = true;
            }
            else
            {
                paramVGPValue = 0;
            }

            driveCompatData[0] = paramVGPValue;
            object[] param_VFD = this.ReadParameterValue(this._VFDParameterAddress);
            if ((param_VFD != null) && (param_VFD.Length != 0) && ((bool)param_VFD[0]))
            {
                paramVFDValue = (uint)param_VFD[1];
            }
            else
            {
                paramVFDValue = 0;
                result = false;
            }

            driveCompatData[1] = paramVFDValue;
            return result;
        }

        /// <summary>
        /// Joins two bytes big-endian. For example, {0x12, 0x34} gives 0x1234, which is 4660. An
        /// array shorter than two bytes throws.
        /// </summary>
        public int ConvertToInt(byte[] inTwoByteData)
        {
            byte highByte = inTwoByteData[0];
            int lowByte = inTwoByteData[1];

            int fullWord = (highByte << 8) + lowByte;
            return fullWord;
        }

        /// <summary>
        /// Reads the VGP/VFD values. These values will be obtained from the UI config.
        /// </summary>
        /// <param name="deviceCompatData">Array holding the VGP/VFD values. Index 0 = VGP. Index 1 = VFD</param>
        /// <returns>True if both VGP/VFD is obtained.</returns>
        private bool GetDeviceCompatData(ref uint[] deviceCompatData)
        {
            bool result = false;
            UInt16Attribute vgpAttribute = null;
            UInt16Attribute vfdAttribute = null;

            var vgpAttributeTemp = this.currentDevice?.ParametersManager?.GetAttribute(_VGPPath) as UInt16Attribute;
            if (vgpAttributeTemp != null)
            {
                vgpAttribute = vgpAttributeTemp;
            }

            var vfdAttributeTemp = this.currentDevice?.ParametersManager?.GetAttribute(_VFDPath) as UInt16Attribute;
            if (vfdAttributeTemp != null)
            {
                vfdAttribute = vfdAttributeTemp;
            }

            var vgpAttributeCheck = this.rootDevice?.ParametersManager?.GetAttribute(VGPPath);

            if (vgpAttribute != null && vfdAttribute != null)
            {
                // The values are parsed from their text form. A non-numeric string makes
                // uint.Parse throw.
                this._VGPParameterValue = uint.Parse(vgpAttribute.AsString());
                this._VFDParameterValue = uint.Parse(vfdAttribute.AsString());
                result = true;
            }

            deviceCompatData[0] = _VGPParameterValue;
            deviceCompatData[1] = _VFDParameterValue;
            return result;
        }

        /// <summary>
        /// Caches the connection status attribute from the system device. While the lookup returns
        /// nothing, each call retries and returns null.
        /// </summary>
        private IAttribute GetConnectedAttribute()
        {
            if (this.connectionStatus == null)
            {
                string MDL_ApplicativeStates_Connection_path = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

                var connectedAtt = this.systemDevice.ExtraDataParametersManager.GetElement(MDL_ApplicativeStates_Connection_path) as IAttribute;

                if (connectedAtt != null)
                {
                    this.connectionStatus = connectedAtt;
                }
            }

            return this.connectionStatus;
        }

        /// <summary>
        /// Switches an application to connect/disconnect/hotConnect state
        /// </summary>
        /// <param name="connectedAtt">Connected attribute from prm</param>
        /// <param name="state">enum for connected/disconnect/hotConnect</param>
        private void SwitchToConnectionState(IAttribute connectedAtt, uint state)
        {
            // A null attribute is ignored, so nothing is changed in that case.
            if (connectedAtt != null)
            {
                connectedAtt.ChangeFrom(this, state);
            }
        }

        #region IAsynchronousServiceLauncher Implementation

        /// <summary>
        /// Used to notify Driver after any kind of Async operation
        /// </summary>
        /// <param name="serviceId">Used by the UI in case of communication refresh to specified the
        ///                       calling service that needs to be refreshed.</param>
        /// <param name="owner">Used by the UI to return the IServiceOwner that called the service.</param>
        /// <param name="result"> Async service result.</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }

        /// <summary>
        /// Used to set/reset attribute in EL8 ionin listed in the CD internal data.
        /// </summary>
        /// <param name="parameter">Attribute value which is set/reset</param>
        /// <param name="attributeValueToSet">boolean false for reset , true for set </param>
        /// <returns></returns>
        private bool SetEditingAttribute(IParameter parameter, bool attributeValueToSet)
        {
            bool attributeChang = true;
            try
            {
                attributeChang = parameter.GetAttribute("editing").ChangeFrom(this, attributeValueToSet);
            }
            catch (System.Exception)
            {
                attributeChang = false;
            }

            return attributeChang;
        }
        #endregion


        /// <summary>
        /// Stops and disconnects a drive that is connected and not forced local, then always runs
        /// the three disconnect notifications at the end. Returns false when a wait for running or
        /// connection state times out. Returns true when forced local or not connected.
        /// </summary>
        private bool CompatDisconnect()
        {
            bool result = true;
            bool FC =  this.GetCommandState(ATTRIBUTE_COMMAND_FORCED_LOCAL);
            bool connected = this.GetCommandState(ATTRIBUTE_COMMAND_IS_CONNECTED);
            bool running = this.GetCommandState(ATTRIBUTE_COMMAND_RUN_STATE);

            // When forced local is active, no commands are sent to the drive and only the final
            // disconnect steps run.
            if (!FC)
            {
                if (connected)
                {
                    if (running)
                    {
                        // Run permission is withdrawn before waiting, so the drive can leave the
                        // running state.
                        this.SetCommandState(ATTRIBUTE_COMMAND_RUN_ALLOWED, false);
                        this.SetCommandState(ATTRIBUTE_COMMAND_RUNCOMAND_ENABALED, false);

                        // Blocks the calling thread until the running state reads false, for at
                        // most StateChangeTimeout.
                        result = this.WaitTheStateChange(false, ATTRIBUTE_COMMAND_RUN_STATE);
                        if (result)
                        {
                            // After the drive stops running, this waits for it to leave current
                            // injection or deceleration before allowing run again.
                            result &= this.WaitTheHMISStateChange();
                            if (result)
                            {
                                this.SetCommandState(ATTRIBUTE_COMMAND_RUN_ALLOWED, true);
                                // The inconsistency flag is set before the disconnect command, so
                                // the cause is recorded when the disconnect happens.
                                this.SetIsCommandDisconnectDueToFirmwareInconsistencyAttribute(true);
                                this.SetCommandState(ATTRIBUTE_COMMAND_DISCONNECT, true);
                                result = this.WaitTheStateChange(false, ATTRIBUTE_COMMAND_IS_CONNECTED);
                                // After the disconnect wait, the HMIS value attribute is set back
                                // to the text "RDY".
                                this.currentDevice.parametersManager.GetAttribute(HMIS_VALUE_ATTRIBUTE).ChangeFromString(this, "RDY");
                            }
                        }
                    }
                    else
                    {
                        this.SetIsCommandDisconnectDueToFirmwareInconsistencyAttribute(true);
                        this.SetCommandState(ATTRIBUTE_COMMAND_DISCONNECT, true);
                        result = this.WaitTheStateChange(false, ATTRIBUTE_COMMAND_IS_CONNECTED);
                    }
                }
            }
            // These steps run on every path. The system device is cast to DeviceBrick, so
            // systemDevice must be non-null here.
            this.rootDevice.ExecuteAsynchronousDeviceService("Disconnect", this, null);
            ((DeviceBrick)this.systemDevice).functionManager.ExecuteFunctionId("Disconnect", this);
            this.rootDevice.Kernel.ServicesManager.NotifyEvent("OnReadyToReleaseProtocol", null);
            return result;
        }

        /// <summary>
        /// Waits until the given command state attribute reaches the expected value.
        /// </summary>
        /// <param name="waitingValue">Expected value of the attribute.</param>
        /// <param name="attributePath">Path of the command state attribute.</param>
        /// <returns>true once the state is reached, false when it is not reached in time.</returns>
        private bool WaitTheStateChange(bool waitingValue, string attributePath)
        {
            AutoResetEvent autoEvent = new AutoResetEvent(false);
            StatusChecker statusChecker = new StatusChecker(waitingValue, attributePath, this.rootDevice);
            Timer stateTimer = new Timer(statusChecker.CheckStatus, autoEvent, 1000, 250);
            // Waits at most StateChangeTimeout, so a failed command or a lost link does not block
            // the caller for ever.
            bool reached = autoEvent.WaitOne(StateChangeTimeout);
            // The timer is disposed once the wait ends, so polling stops then.
            stateTimer.Dispose();
            return reached;
        }

        /// <summary>
        /// Waits until the drive leaves the current injection and deceleration states.
        /// </summary>
        /// <returns>true once the state is left.</returns>
        private bool WaitTheHMISStateChange()
        {
            AutoResetEvent autoEvent = new AutoResetEvent(false);
            StatusChecker statusChecker = new StatusChecker(this.currentDevice);
            Timer stateTimer = new Timer(statusChecker.CheckHMISStatus, autoEvent, 1000, 250);
            autoEvent.WaitOne();
            stateTimer.Dispose();
            return true;
        }

        /// <summary>
        /// Reads a boolean command state from the root device's extra data parameters. An empty or
        /// null path gives false.
        /// </summary>
        public bool GetCommandState(string attributePath)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(attributePath))
            {
                result = this.rootDevice.extraDataParametersManager.GetAttribute(attributePath).AsBoolean();
            }

            return result;
        }

        /// <summary>
        /// Returns true for any non-empty path, even when no attribute is found there and nothing
        /// is changed.
        /// </summary>
        private bool SetCommandState(string attributePath, bool value)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(attributePath))
            {
                IAttribute commandAttribute = this.rootDevice.extraDataParametersManager.GetAttribute(attributePath);
                if (commandAttribute != null)
                {
                    commandAttribute.ChangeFrom(this, value);
                }

                result = true;
            }

            return result;
        }

        /// <summary>
        /// The value is written only on the call that first finds and caches the attribute. Later
        /// calls do nothing.
        /// </summary>
        private void SetIsCommandDisconnectDueToFirmwareInconsistencyAttribute(bool isDueToFirmwareInconsistency)
        {
            if (this.isDisconnectDueToFirmwareInconsistencyAtt == null)
            {
                var inconsistencyAtt = this.rootDevice.ExtraDataParametersManager.GetElement(IS_DISCONNECT_DUE_TO_FIRMWARE_INCONSISTENCY_PATH) as IAttribute;
                if (inconsistencyAtt != null)
                {
                    this.isDisconnectDueToFirmwareInconsistencyAtt = inconsistencyAtt;
                    this.isDisconnectDueToFirmwareInconsistencyAtt.ChangeFrom(this, isDueToFirmwareInconsistency);
                }
            }
        }

        /// <summary>
        /// Holds what one timer-driven wait compares against and signals the AutoResetEvent passed
        /// as timer state when the condition holds. The first constructor serves CheckStatus, and
        /// the device-only one serves CheckHMISStatus.
        /// </summary>
        private class StatusChecker
        {
            /// <summary>
            /// Raw HMIS values compared against the drive reading. The comparisons cast them to
            /// byte.
            /// </summary>
            private enum HMIS_STATE
            {
                CURRENT_INJECTION = 0x01,
                DEACCELARATION = 0x06
            }

            private bool valuerWaiting;
            private string strValueWaiting;
            private string path;
            private DeviceBrick device;
            public StatusChecker(bool valueWaiting, string attributePath, DeviceBrick device)
            {
                this.path = attributePath;
                this.device = device;
                valuerWaiting = valueWaiting;
            }

            /// <summary>
            /// Leaves path null, so CheckStatus never signals for an instance built this way.
            /// </summary>
            public StatusChecker(DeviceBrick device)
            {
                this.device = device;
            }

            /// <summary>
            /// Called on each timer tick. It signals only when the path is set and the boolean
            /// attribute equals the awaited value.
            /// </summary>
            public void CheckStatus(object stateInfo)
            {
                AutoResetEvent autoEvent = null;
                var eventTemp = stateInfo as AutoResetEvent;
                if (eventTemp != null)
                {
                    autoEvent = eventTemp;
                }

                if (!string.IsNullOrEmpty(this.path) && this.device.extraDataParametersManager.GetAttribute(path).AsBoolean() == this.valuerWaiting)
                {
                    autoEvent?.Set();
                }
            }

            /// <summary>
            /// Same read-and-unpack logic as the outer ReadParameterValue, using this checker's
            /// device.
            /// </summary>
            private object[] ReadParameterValue(ushort paramMbaddress)
            {
                uint paramValue = 0;
                object[] result = { false, paramValue };

                if (this.device != null && !this.device.ProtocolsManager.IsInTimeout())
                {
                    object[] data = this.device.ProtocolsManager.ExecuteCommunicationService(
                      "ReadParamsNonCons",
                      new object[] { paramMbaddress });
                    if (data != null && data.Length == 2 && data[0] is bool && (bool)data[0])
                    {
                        ReadParamResult[] paramList = (ReadParamResult[])data[1];
                        if (paramList != null)
                        {
                            paramValue = paramList[0].value;
                            result[0] = true;
                            result[1] = paramValue;
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Signals when the value is neither 1 nor 6. A failed read returns 0, which also
            /// signals, so the wait ends when the drive cannot be read.
            /// </summary>
            public void CheckHMISStatus(object stateInfo)
            {
                uint hmisValue;
                AutoResetEvent autoEvent = null;
                var eventTemp = stateInfo as AutoResetEvent;
                if (eventTemp != null)
                {
                    autoEvent = eventTemp;
                }

                hmisValue = this.GetHMISValue();
                if (hmisValue != (byte)HMIS_STATE.CURRENT_INJECTION && hmisValue != (byte)HMIS_STATE.DEACCELARATION)
                {
                    autoEvent?.Set();
                }
            }

            /// <summary>
            /// Looks up the HMIS read address and value attribute, then reads the raw value from
            /// the drive. A reading of 1 or 6 is also written back as the text "DCB" or "DEC".
            /// </summary>
            private uint GetHMISValue()
            {
                ushort hmisparamMbaddress = 0;
                uint paramValue = 0;
                IAttribute hmisAddress = this.device.parametersManager.GetAttribute("MDL#DeviceParameters|CFG#RAM|PRM#HMIS|ATB#mbAddress");
                IAttribute hmisValue = this.device.parametersManager.GetAttribute(HMIS_VALUE_ATTRIBUTE);

                if (hmisAddress != null)
                {
                    // The boxed address is unboxed to ushort, which only succeeds when AsObject
                    // returns a ushort. A missing address attribute leaves the address at 0.
                    hmisparamMbaddress = (ushort)hmisAddress.AsObject();
                }

                object[] result = this.ReadParameterValue(hmisparamMbaddress);
                if (result != null && result.Length != 0 && ((bool)result[0]))
                {
                    paramValue = (uint)result[1];
                    if (paramValue == (byte)HMIS_STATE.CURRENT_INJECTION)
                    {
                        hmisValue.ChangeFromString(this, "DCB");
                    }

                    if (paramValue == (byte)HMIS_STATE.DEACCELARATION)
                    {
                        hmisValue.ChangeFromString(this, "DEC");
                    }
                }

                return paramValue;
            }

            /// <summary>
            /// Same big-endian join as the outer ConvertToInt. For example, {0x00, 0x0A} gives 10.
            /// </summary>
            public int ConvertToInt(byte[] inTwoBytePassword)
            {
                byte highByte = inTwoBytePassword[0];
                int lowByte = inTwoBytePassword[1];

                int fullWord = (highByte << 8) + lowByte;
                return fullWord;
            }
        }
    }
}
