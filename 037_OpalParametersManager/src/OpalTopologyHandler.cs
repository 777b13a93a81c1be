/*
 * Reconciles the parameter model with the device whenever a topology is applied. The constructor
 * caches the current configuration, the system device, the device brick, the parameters-manager
 * brick, its "DeviceParameters" model and the synchronization attribute. OnTopologyApplied then
 * runs a fixed sequence. It raises two in-progress flags on the brick, disables GP consistency
 * around option-board changes and then re-enables it, and resets parameters tied to changed slots.
 * It then updates multi-configuration services, option-board and time delay groups, INRT, tree
 * view selectability and parameter visibility. If any step throws, the exception is traced, both
 * flags are cleared and consistency is turned back on.
 */
using CommonDtmComponent.DtmOperations;
using CommonDtmInterfaces;
using CommonParameterTemplates;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static System.FormattableString;

namespace OpalParametersManager
{
    /// <summary>
    /// Class which manages the actions to done on current Product Type Id topology applied
    /// </summary>
    public class OpalTopologyHandler : DtmTopologyHandler
    {
        /// <summary>
        /// Constants
        /// </summary>  
        private const string ProcessParameterModifiedAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified";
        /// <summary>
        /// Paths name an element by "MDL#|CFG#|PRM#|ATB#" segments. The synchronization attribute
        /// is resolved once in the constructor and compared with "YES" on every topology apply.
        /// </summary>
        private const string SynchronizationStatusAttributPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string ParameterVisibilityModeAtbPath = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#ParameterVisibilityState|ATB#ParameterVisibilityModeOn";
        /// <summary>
        /// The {0} placeholder is filled with the kernel DomainId in the constructor to find the
        /// device brick.
        /// </summary>
        private const string opaldeviceBrickId = "{0}#DEV#Drive#DeviceModule.DD.Device";
        /// <summary>
        /// When the device brick has a synchronous service with this name,
        /// ShowAndHideTimeDelayParametersGroup leaves the time delay group untouched.
        /// </summary>
        private const string TDCParameterService = "TimeDelayControlGroupVisibilityService";
        private const string TimeDelay_Parameters_Group = "TimeDelaycontrol";
        /// <summary>
        /// Used as the parameter id for the Value lookup in the current configuration, and for the
        /// possible-values and model-value queries.
        /// </summary>
        private const string INRTParameter = "INRT";

        /// <summary>
        ///  Indicates if OB reference changed
        /// </summary>
        private bool obSlotAChanged = false;
        /// <summary>
        /// When either slot flag is true, OnTopologyApplied resets that slot's parameter list to
        /// factory values and then clears the flag, so each setting triggers one reset.
        /// </summary>
        private bool obSlotBChanged = false;

        /// <summary>
        ///  Base Handler Manager
        /// </summary>
        private readonly IBaseHandlerManager _baseHandlerManager;

        /// <summary>
        /// system Device
        /// </summary>
        SystemDeviceBrick _systemDevice;

        /// <summary>
        ///  Device Brick linked to opal pm brick
        /// </summary>
        private DeviceBrick opalDeviceBrick;

        /// <summary>
        /// Current device model of opal pm
        /// </summary>
        private IModel deviceModel;

        /// <summary>
        /// Current configuration of opal brick
        /// </summary>
        private IConfiguration currentConfiguration;

        /// <summary>
        /// Attribute to indicate the process parameters have been modified
        /// </summary>
        private IAttribute processParameterModifiedAttribute;

        /// <summary>
        /// Attribute to indicate the synchronization status
        /// </summary>
        private IAttribute synchronizationAtt;

        /// <summary>
        /// Opal Pm Brick
        /// </summary>
        public OpalParametersManagerBrick _opalPmBrick;

        /// <summary>
        /// Constructor Of OpalTopologyHandler
        /// </summary>
        /// <param name="baseHandlerManager"></param>
        public OpalTopologyHandler(IBaseHandlerManager baseHandlerManager) : base(baseHandlerManager)
        {
            // Order matters here: _systemDevice must be resolved before opalDeviceBrick, because
            // its kernel supplies both the element provider and the DomainId. _opalPmBrick must
            // exist before deviceModel is read from it. The hard cast requires the system device
            // to be a SystemDeviceBrick.
            _baseHandlerManager = baseHandlerManager;
            currentConfiguration = baseHandlerManager.GetCurrentConfiguration();
            _systemDevice = (SystemDeviceBrick)_baseHandlerManager.GetSystemDevice();
            opalDeviceBrick = _systemDevice.Kernel.ElementsProvider.GetElement<DeviceBrick>(string.Format(opaldeviceBrickId, _systemDevice.Kernel.DomainId));
            _opalPmBrick = _baseHandlerManager.GetParametersManagerBrick() as OpalParametersManagerBrick;
            deviceModel = _opalPmBrick.GetModel("DeviceParameters");
            // The port may be absent, so the null-conditional leaves synchronizationAtt null in
            // that case. The attribute is fetched once here, not on each apply.
            synchronizationAtt = _baseHandlerManager.GetExtraDataParameterManagerPort()?.GetAttribute(SynchronizationStatusAttributPath);
        }

        /// <summary>
        /// Method invoked on topolgy applied 
        /// </summary>
        public override void OnTopologyApplied()
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                // Before the topology is initialized, only the consistency flag is set, and
                // EnableConsistency is not called.
                if (_systemDevice.IsTopologyInitialized)
                {
                    // Both flags are raised before any model change. modifyTopologyInProgress is
                    // cleared at the end of this block, and ToplogyUpdateInProgress only after the
                    // slot resets and the multi-configuration update.
                    _opalPmBrick.modifyTopologyInProgress = true;
                    _opalPmBrick.ToplogyUpdateInProgress = true;

                    // Consistency is switched off only if it is on and CheckOBChanged reports a
                    // slot change not explained by the CTVU reference case. The check just below
                    // switches it back on, so the disabled window covers only the AEMC step.
                    if (_baseHandlerManager.GpConsistencyHandler.IsGpConsistencyEnable && CheckOBChanged())
                    {
                        _baseHandlerManager.GpConsistencyHandler.DisableConsistency();
                    }

                    // AEMC is forced to 0 only when VGP moved from below 8 to 8 or more and no
                    // protocol is active on the device brick.
                    if (IsAEMCSetRequired() && !IsActiveProtocol())
                    {
                        UpdateAEMCParameter();
                    }

                    // Whether or not it was disabled above, consistency leaves this block enabled,
                    // with both EnableConsistency called and the flag set.
                    if (!_baseHandlerManager.GpConsistencyHandler.IsGpConsistencyEnable)
                    {
                        _baseHandlerManager.GpConsistencyHandler.EnableConsistency();
                        _baseHandlerManager.GpConsistencyHandler.IsGpConsistencyEnable = true;
                    }

                    // If an exception is thrown above, the catch below clears this flag and
                    // turns consistency back on.
                    _opalPmBrick.modifyTopologyInProgress = false;
                }
                else
                {
                    _baseHandlerManager.GpConsistencyHandler.IsGpConsistencyEnable = true;
                }

                // Identification parameters are refreshed on every apply, whether or not the
                // topology was initialized.
                _baseHandlerManager.DtmIdentificationParameterHandler.UpdateIdentificationParameters(true);
                // Set the current control parameters.
                if (_baseHandlerManager?.KernelInstance?.ServicesManager?.SynchronousServiceRegistered("SetCurrentControlParameters") == true)
                {
                    // The null-conditional chain skips this call when the handler, kernel or
                    // services manager is missing, or when the service is not registered as
                    // synchronous.
                    _baseHandlerManager.KernelInstance.ServicesManager.ExecuteInternalService("SetCurrentControlParameters");
                }
                // On the first apply after a saved project is opened, the flag is consumed and
                // reset instead of marking process parameters as modified. Later applies write
                // "true" to the modified attribute.
                if (!_opalPmBrick.openingTheSavedProject)
                {
                    IParametersManagerPort pmPort = _baseHandlerManager.GetExtraDataParameterManagerPort();

                    if (pmPort != null)
                    {
                        // The attribute is kept in a field and set through ChangeFrom with this
                        // handler as the source. A missing port or attribute skips the write.
                        processParameterModifiedAttribute = pmPort.GetAttribute(ProcessParameterModifiedAttributePath);
                        processParameterModifiedAttribute?.ChangeFrom(this, "true");
                    }
                }

                else
                {
                    _opalPmBrick.openingTheSavedProject = false;
                }

                //update treeview status
                UpdateTreeviewNodesStatusForEmbeddedEthernt();


                OpalIdentificationParametersHandler opalIdentificationParametersHandler = _baseHandlerManager.DtmIdentificationParameterHandler as OpalIdentificationParametersHandler;
                // ADRC is reset only when all three hold: the identification handler is the Opal
                // subtype, it reports OptionBoardChanged, and the current O1CT differs from the
                // identified Drive_O1CT.
                if (opalIdentificationParametersHandler != null && opalIdentificationParametersHandler.OptionBoardChanged && IsOptionBoardSlotAUpdated())
                {
                    ResetParametersManually(new List<string>() { "ADRC" });
                }

                if (obSlotBChanged)
                {
                    ResetParametersManually(new List<string>() { "UECP", "UECV", "PGI", "ENC", "ENU", "ENRI", "TOST" });
                    obSlotBChanged = false;
                }

                if (obSlotAChanged)
                {
                    ResetParametersManually(new List<string>() { "OCA1", "OCA2", "OCA3", "OCA4", "OCA5", "OCA6",
                                                                "OMA1", "OMA2", "OMA3", "OMA4", "OMA5", "OMA6"});
                    obSlotAChanged = false;
                }

                // Runs while ToplogyUpdateInProgress is still true. The synchronization check
                // further down may then override the service states it sets.
                EnableDisableMultiConfigService();

                // This flag is cleared before SetINRTParameter runs, so
                // UpdateRamConfigurationParameter takes its ParamType branch instead of copying
                // the value to all four slots.
                _opalPmBrick.ToplogyUpdateInProgress = false;
                // Update OB paramatertable groups
                UpdateOBParameterGroups();

                // Update the image icon for configuration
                _opalPmBrick.UpdateTheConfImageIcons(_opalPmBrick.ActiveConf);

                // Show/Hide the Time Delay parameters group
                ShowAndHideTimeDelayParametersGroup();

                //Set the actual value of INRT parameter at the time of transition to operational mode
                SetINRTParameter();

                // This method will enable or disable multiconfiguration service functions based on Sync status.
                if (synchronizationAtt.AsString() == "YES")
                {
                    // When synchronized, the four configuration services are disabled regardless
                    // of MultiConf. The null-conditional skips this if the device brick was not
                    // found.
                    opalDeviceBrick?.FunctionManager.DisableFunctions("Config0Service", "Config1Service", "Config2Service", "Config3Service");
                }
                else
                {
                    // When not synchronized, the brick itself decides the service states.
                    _opalPmBrick.EnableOrDisableConfigurationService();
                }

                // Do a Silent Refresh for parameter visibility mode if parameter visibility is enabled.
                DoSilentRefreshForParameterVisibility();

            }

            catch (Exception ex)
            {
                // The steps after the one that threw are skipped. Only the flags and consistency
                // are restored, so the caller sees no exception.
                Trace.TraceError(ex.ToString());
                _opalPmBrick.modifyTopologyInProgress = false;
                _opalPmBrick.ToplogyUpdateInProgress = false;
                if (!_baseHandlerManager.GpConsistencyHandler.IsGpConsistencyEnable)
                {
                    _baseHandlerManager.GpConsistencyHandler.EnableConsistency();
                    _baseHandlerManager.GpConsistencyHandler.IsGpConsistencyEnable = true;
                }
            }
            finally
            {
                stopWatch.Stop();
                stopWatch.Reset();
            }
        }

        /// <summary>
        /// To Refresh Silent Parameter Visibility State after applying the topology
        /// </summary>
        private void DoSilentRefreshForParameterVisibility()
        {
            // A refresh happens only when the handler and the mode attribute both exist and
            // ParameterByParamHmiId holds at least one entry. The attribute's boolean gives the on
            // or off state passed to the handler.
            IDtmParameterVisibilityHandler dtmParameterVisibilityHandler = _baseHandlerManager.DtmParameterVisibilityHandler;
            var parameterVisibilityModeOnAtb = _baseHandlerManager.GetExtraDataParameterManagerPort()?.GetAttribute(ParameterVisibilityModeAtbPath);
            if (dtmParameterVisibilityHandler != null && parameterVisibilityModeOnAtb != null &&
                dtmParameterVisibilityHandler.ParameterByParamHmiId != null && dtmParameterVisibilityHandler.ParameterByParamHmiId.Count > 0)
            {
                //boolean indication whether the device is in ON mode or OFF mode.
                var state = parameterVisibilityModeOnAtb.AsBoolean();

                // Refresh the parameter visibility state if parameter visibility is enabled.
                dtmParameterVisibilityHandler.RefreshParameterVisibilityState(state);
            }
        }

        /// <summary>
        ///  This method will enable or disable multiconfiguration service 
        /// </summary>
        private void EnableDisableMultiConfigService()
        {
            // The `as` cast yields null if the parameter is missing or of another type. In that
            // case nothing changes, and MultiConf keeps its previous value.
            DeviceConfigStateParameters device = currentConfiguration.GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;

            if (device != null)
            {
                // MultiConf is stored as a string, and UpdateRamConfigurationParameter reads it
                // later. A value of "1" disables all four configuration services; any other value,
                // such as "2" or "3", enables them.
                _opalPmBrick.MultiConf = device.MultiConfState.ToString();
                if (_opalPmBrick.MultiConf != "1")
                {
                    opalDeviceBrick.FunctionManager.EnableFunctions("Config0Service", "Config1Service", "Config2Service", "Config3Service");
                }
                else
                {
                    opalDeviceBrick.FunctionManager.DisableFunctions("Config0Service", "Config1Service", "Config2Service", "Config3Service");
                }
            }
        }

        /// <summary>
        /// Update the INRT parameter with the non factory value
        /// </summary>
        /// <param name="valueAttriubteINRT">The INRT value Attribute</param>
        private void SetINRTParameter(IAttribute valueAttriubteINRT = null)
        {
            // OnTopologyApplied passes no argument, so the INRT Value attribute is looked up in
            // the current configuration. It stays null if the configuration or parameter is
            // missing.
            if (valueAttriubteINRT == null)
            {
                valueAttriubteINRT = currentConfiguration?.GetParameter(INRTParameter)?.GetAttribute("Value");
            }

            // The computed value is written back even when unchanged. The configuration slots are
            // updated only when the attribute's parent is an IParameter.
            ushort inrtParameterValue = GetINRTParameterValue(valueAttriubteINRT, out bool paramINRTUpdateRequired);
            valueAttriubteINRT?.ChangeFrom(this, inrtParameterValue);

            if (valueAttriubteINRT?.Parent is IParameter parameter)
                UpdateRamConfigurationParameter(parameter, paramINRTUpdateRequired);
        }

        /// <summary>
        /// This method returns the INRT parameter value
        /// </summary>
        /// <param name="valueAttriubteINRT">The input INRT Parameter attribute</param>
        /// <param name="paramINRTUpdateRequired"> An output argument to denote whether INRT parameter Update required</param>
        /// <returns>INRT param value</returns>
        private ushort GetINRTParameterValue(IAttribute valueAttriubteINRT, out bool paramINRTUpdateRequired)
        {
            paramINRTUpdateRequired = false;
            // A replacement happens only when the possible values are known, the current value is
            // not among them, the VGP factory value is 4 or more, and INRT equals 20. Example:
            // INRT 20 not in the list, VGP 5, NCVI 15 gives 40.
            Dictionary<string, int> parameterValues = _baseHandlerManager.DtmInterpreter.GetParameterPossibleValues(INRTParameter);
            long valueINRT = _baseHandlerManager.DtmParameterValueHandler.GetValueFromModel(INRTParameter, valueAttriubteINRT);
            long vgpValue = _baseHandlerManager.DtmParameterValueHandler.GetFactoryValue("VGP");
            long ncviValue = _baseHandlerManager.DtmParameterValueHandler.GetFactoryValue("NCVI");
            // Convert.ToInt32 throws OverflowException for a model value outside the int range.
            if (parameterValues != null && !parameterValues.ContainsValue(Convert.ToInt32(valueINRT)) && IsINRTUpdationRequired(vgpValue, valueINRT))
            {
                paramINRTUpdateRequired = true;
                // The NCVI factory value picks the replacement: 9 or less gives 30, 10 to 20 gives
                // 40, and 21 or more gives 50.
                if (ncviValue <= 9)
                {
                    valueINRT = 30;
                }
                else if (ncviValue <= 20)
                {
                    valueINRT = 40;
                }
                else
                {
                    valueINRT = 50;
                }
            }
            // An untouched value is returned as read from the model, narrowed to ushort. The
            // replacement values all fit.
            return (ushort)valueINRT;
        }

        /// <summary>
        /// To check whether the INRT parameter update is required and return the indication
        /// </summary>
        /// <param name="vgpValue"></param>
        /// <param name="inrtValue"></param>
        /// <returns>boolean value</returns>
        private bool IsINRTUpdationRequired(long vgpValue, long inrtValue)
            => vgpValue >= 4 && inrtValue == 20;

        /// <summary>
        /// Update the Configuration parameter value based on the current selected configuration
        /// </summary>
        /// <param name="param">Parameter</param>
        /// <param name="isMultiMotorParameterUpdateRequired"> Input argument to denote whether the update is required for MultiMotor parameter </param>
        private void UpdateRamConfigurationParameter(IParameter param, bool isMultiMotorParameterUpdateRequired = false)
        {
            // ActiveConf "1" to "4" maps to CusConf0Value to CusConf3Value. Any other value gives
            // an empty string, which is then used as the attribute name wherever the active slot
            // is written.
            string selectActiveConf = GetActiveConfiguration(_opalPmBrick.ActiveConf);
            string paramType = "NotClassified";
            // The target is the configuration parameter found again by id, cast to
            // BaseDeviceParameter. The value copied is the passed parameter's own Value as a
            // string. Nothing is written if either lookup fails.
            IExtendedAttribute extAtt = currentConfiguration.GetParameter(param.Id)?.GetAttribute("Value");

            string activeConfval = param.GetAttribute("Value")?.AsString();
            if (extAtt != null)
            {
                BaseDeviceParameter dsp = extAtt.Parent as BaseDeviceParameter;

                if (dsp != null)
                {
                    // During the first topology applied, update all configuration values to the current value.
                    if (_opalPmBrick.ToplogyUpdateInProgress)
                    {
                        // While ToplogyUpdateInProgress is true, the value goes into all four
                        // slots and the ParamType switch is skipped.
                        dsp.SetAttributeValue("CusConf0Value", activeConfval);
                        dsp.SetAttributeValue("CusConf1Value", activeConfval);
                        dsp.SetAttributeValue("CusConf2Value", activeConfval);
                        dsp.SetAttributeValue("CusConf3Value", activeConfval);
                        return;
                    }
                    paramType = dsp.ParamType;
                    switch (paramType)
                    {
                        // Example: ActiveConf "2", MultiConf "3" and update required writes
                        // CusConf1Value, then CusConf1, 2 and 3. CusConf0Value is written only
                        // when it is the active slot.
                        case "Motor":
                            if (_opalPmBrick.MultiConf == "3")
                            {
                                dsp.SetAttributeValue(selectActiveConf, activeConfval);
                                if (isMultiMotorParameterUpdateRequired)
                                {
                                    dsp.SetAttributeValue("CusConf1Value", activeConfval);
                                    dsp.SetAttributeValue("CusConf2Value", activeConfval);
                                    dsp.SetAttributeValue("CusConf3Value", activeConfval);
                                }
                            }
                            else if (_opalPmBrick.MultiConf == "2")
                            {
                                dsp.SetAttributeValue("CusConf0Value", activeConfval);
                                dsp.SetAttributeValue("CusConf1Value", activeConfval);
                                dsp.SetAttributeValue("CusConf2Value", activeConfval);
                                dsp.SetAttributeValue("CusConf3Value", activeConfval);
                            }
                            else
                            {
                                // For any other MultiConf, only the active slot receives the
                                // value.
                                dsp.SetAttributeValue(selectActiveConf, activeConfval);
                            }
                            break;
                        // User parameters always go only to the active slot.
                        case "User":
                            dsp.SetAttributeValue(selectActiveConf, activeConfval);
                            break;
                        case "Common":
                            // Common parameters fill slot 0 alone when MultiConf is "1", and all
                            // four slots otherwise.
                            if (_opalPmBrick.MultiConf == "1")
                            {
                                dsp.SetAttributeValue("CusConf0Value", activeConfval);
                            }
                            else
                            {
                                dsp.SetAttributeValue("CusConf0Value", activeConfval);
                                dsp.SetAttributeValue("CusConf1Value", activeConfval);
                                dsp.SetAttributeValue("CusConf2Value", activeConfval);
                                dsp.SetAttributeValue("CusConf3Value", activeConfval);
                            }
                            break;
                        // Any other ParamType, including the "NotClassified" initial value, writes
                        // nothing.
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Method to get the current configuration based on the number provided
        /// </summary>
        /// <param name="activeConf">Current active configuration number</param>
        /// <returns>configuration value</returns>
        private string GetActiveConfiguration(string activeConf)
        {

            // Used by UpdateRamConfigurationParameter to pick which slot attribute receives the
            // active configuration's value.
            string selectActiveConf = string.Empty;
            switch (activeConf)
            {
                case "1":
                    selectActiveConf = "CusConf0Value";
                    break;
                case "2":
                    selectActiveConf = "CusConf1Value";
                    break;
                case "3":
                    selectActiveConf = "CusConf2Value";
                    break;
                case "4":
                    selectActiveConf = "CusConf3Value";
                    break;
                default:
                    selectActiveConf = string.Empty;
                    break;

            }
            return selectActiveConf;
        }

        /// <summary>
        /// method to show and hide the Time Delay parameters group(s)
        /// </summary>
        private void ShowAndHideTimeDelayParametersGroup()
        {
            // Any exception here is caught and discarded, so OnTopologyApplied continues with
            // SetINRTParameter and the later steps.
            try
            {
                // The group is handled here only when the device brick does not provide the time
                // delay service.
                if (!opalDeviceBrick.SynchronousServiceExists(TDCParameterService))
                {
                    //Recheck all the options then make the decision to show/hide TDC group
                    if (_baseHandlerManager.GetCurrentConfiguration().GetParameter("AP25")?.GetAttribute("Value")?.AsDisplayedValue() == "1")
                    {
                        // AP25 with displayed value "1" adds and unhides the group. Any other
                        // value, or a missing AP25, removes and hides it.
                        AddOrRemoveParametersGroupToGenericFunction(TimeDelay_Parameters_Group, true);
                    }
                    else
                    {
                        AddOrRemoveParametersGroupToGenericFunction(TimeDelay_Parameters_Group, false);
                    }
                }

            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// add or remove generic function parameters 
        /// </summary>
        /// <param name="parametersGroup"></param>
        /// <param name="add"></param>
        private void AddOrRemoveParametersGroupToGenericFunction(string parametersGroup, bool add)
        {
            // Nothing happens without the device model, or when either group is missing.
            if (deviceModel == null)
                return;
            // The target is Full > CompleteSettings > GenericFunction. This differs from the
            // top-level CompleteSettings group used by UpdateOBParameterGroups.
            IGroup generalGroup = deviceModel.GetGroup("Full")?.GetSubgroup("CompleteSettings")?.GetSubgroup("GenericFunction");
            IGroup timeDelayGroup = deviceModel.GetGroup(parametersGroup);
            if (generalGroup != null && timeDelayGroup != null)
            {
                if (add)
                    generalGroup.AddSubGroup(timeDelayGroup);
                else
                    generalGroup.RemoveSubGroup(timeDelayGroup.Id);

                // Every DeviceParameter in the group gets Hidden set to "false" when added and
                // "true" when removed, so visibility matches group membership.
                foreach (var param in timeDelayGroup.GetParametersByLocalId())
                {

                    var parameter = param.Value;
                    if (parameter is DeviceParameter && parameter != null)
                    {
                        parameter.SetAttributeValue("Hidden", add ? "false" : "true");
                    }
                }
            }

        }

        /// <summary>
        /// To Update OB Parameter Groups
        /// </summary>
        private void UpdateOBParameterGroups()
        {
            if (deviceModel == null)
                return;
            List<string> groupsToRemove = new List<string>() { "AnalogEncoder", "EncoderConfiguration", "ResolverModule", "HTLEncoderModule" };
            // This is the top-level CompleteSettings group of the device model. Without it, no
            // option-board group is touched.
            IGroup generalGroup = deviceModel.GetGroup("CompleteSettings");
            if (generalGroup == null)
            {
                return;
            }
            // The second option-board reference is read from the system device port. A missing
            // port or attribute gives null, which falls to the default case.
            var ob2_reference = _baseHandlerManager.GetSystemDeviceParameterManagerPort()?.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|CFG#OB2_Temp|PRM#OB2_Identification|ATB#OB2_Reference")?.AsString();

            string groupName;
            // Each known reference selects exactly one of the four groups. For example, the second
            // listed reference keeps EncoderConfiguration, so the other three are removed.
            switch (ob2_reference)
            {
                case "VW3A3422": groupName = "AnalogEncoder"; break;
                case "VW3A3420": groupName = "EncoderConfiguration"; break;
                case "VW3A3423": groupName = "ResolverModule"; break;
                case "VW3A3424": groupName = "HTLEncoderModule"; break;
                default: groupName = string.Empty; break;
            }

            // With no matching reference, groupName is empty. No group is added, and all four are
            // removed, because none equals the empty string.
            var adAffectedGroup = deviceModel.GetGroup(groupName);

            if (adAffectedGroup != null)
            {
                generalGroup.AddSubGroup(adAffectedGroup);
            }

            foreach (string group in groupsToRemove)
            {
                if (!group.Equals(groupName))
                {
                    generalGroup.RemoveSubGroup(group);
                }
            }
        }

        /// <summary>
        /// To check if OD option board is updated
        /// </summary>
        /// <returns>true if option board is updated else false</returns>
        private bool IsOptionBoardSlotAUpdated()
        {
            // The current O1CT value is compared with the identified Drive_O1CT. Any difference
            // counts as an update of slot A.
            return _baseHandlerManager.DtmParameterValueHandler.GetCurrentValue("O1CT") != (long)_baseHandlerManager.DtmIdentificationParameterHandler.GetValue("Drive_O1CT");
        }

        /// <summary>
        /// reset parameters manually whose options are not cleared using regular Ram-configuration method
        /// </summary>
        /// <param name="parametersToResetManually">List of parameters to reset</param>
        private void ResetParametersManually(List<string> parametersToResetManually)
        {
            // A null or empty list returns at once. Each name is resolved under the RAM
            // configuration, and the name is skipped if the brick, parameter or Value attribute is
            // missing.
            if (parametersToResetManually == null || parametersToResetManually.Count == 0)
                return;

            foreach (string param in parametersToResetManually)
            {
                if (opalDeviceBrick != null)
                {
                    IParameter paramValueDict = opalDeviceBrick.ParametersManager.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#" + param) as IParameter;

                    if (paramValueDict != null)
                    {
                        DeviceParameter deviceParam = paramValueDict as DeviceParameter;
                        IAttribute atbParam = opalDeviceBrick.ParametersManager.GetElement("MDL#DeviceParameters|CFG#RAM|PRM#" + param + "|ATB#Value") as IAttribute;

                        if (deviceParam != null && atbParam != null)
                        {
                            // The factory value is applied as a displayed string, so it goes
                            // through the same conversion as a value typed in the user interface.
                            var paramFactVal = deviceParam.DisplayedFactoryValue;
                            atbParam.ChangeFromDisplayedString(this, paramFactVal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check whether option board reference has changed
        /// </summary>
        /// <returns>true if reference has changed</returns>
        private bool CheckOBChanged()
        {
            // Example: current O2CT 3 against identified 0 with current CTVU 0 gives true. The
            // same difference with current CTVU 1 and identified 0 gives false.
            long o1ctVal = _baseHandlerManager.DtmParameterValueHandler.GetCurrentValue("O1CT");
            long o2ctVal = _baseHandlerManager.DtmParameterValueHandler.GetCurrentValue("O2CT");
            long o3ctVal = _baseHandlerManager.DtmParameterValueHandler.GetCurrentValue("O3CT");

            return ((o1ctVal != (long)_baseHandlerManager.DtmIdentificationParameterHandler.GetValue("Drive_O1CT")) ||
                (o2ctVal != (long)_baseHandlerManager.DtmIdentificationParameterHandler.GetValue("Drive_O2CT")) ||
                (o3ctVal != (long)_baseHandlerManager.DtmIdentificationParameterHandler.GetValue("Drive_O3CT"))) && !CheckReferenceChanged();
        }

        /// <summary>
        /// Check whether reference value is changed
        /// </summary>
        /// <returns></returns>
        private bool CheckReferenceChanged()
        {
            // The result is true only for current CTVU 1 paired with identified CTVU 0. That case
            // vetoes CheckOBChanged.
            return _baseHandlerManager.DtmParameterValueHandler.GetCurrentValue("CTVU") == 1 &&
                 _baseHandlerManager.DtmIdentificationParameterHandler.GetValue("Drive_CTVU") == 0;
        }

        /// <summary>
        /// To check whether the update of AEMC parameter is required
        /// </summary>
        /// <returns>boolean value</returns>
        private bool IsAEMCSetRequired()
        {
            // The interpolation builds "Drive_VGP" with the invariant culture. Example: current
            // identification 7 and identified 8 gives true, while 8 and 9 or 9 and 7 give false.
            ushort vgpValueCurrentIden = _baseHandlerManager.DtmIdentificationParameterHandler.GetCurrentIdentificationValue(Invariant($"Drive_{"VGP"}"));
            ushort vgpValueIden = _baseHandlerManager.DtmIdentificationParameterHandler.GetValue(Invariant($"Drive_{"VGP"}"));
            if (vgpValueCurrentIden != vgpValueIden && vgpValueCurrentIden < 8 && vgpValueIden >= 8)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// To update AEMC Parameter and set it to 0
        /// </summary>
        private void UpdateAEMCParameter()
        {
            // AEMC is set to 0 through ChangeFrom. The step is skipped if the configuration, the
            // AEMC parameter or its Value attribute is missing.
            if (currentConfiguration == null)
                return;

            IExtendedAttribute aemcAt = currentConfiguration.GetParameter("AEMC")?.GetAttribute("Value");
            if (aemcAt == null)
                return;
            aemcAt.ChangeFrom(this, 0);
        }

        /// <summary>
        /// To check if any protocol is active 
        /// </summary>
        /// <returns> true if any protocol is active</returns>
        private bool IsActiveProtocol()
        {
            // A missing device brick counts as no active protocol, which lets the AEMC update
            // proceed. A protocol counts as active when GetActiveProtocol returns a non-empty
            // string.
            if (opalDeviceBrick == null)
                return false;
            return (!string.IsNullOrEmpty(opalDeviceBrick.ProtocolManager.GetActiveProtocol()));
        }

        /// <summary>
        /// Update the status of treeview nodes for EtherNet/IP embedded
        /// </summary>
        private void UpdateTreeviewNodesStatusForEmbeddedEthernt()
        {
            // An O1CT string value of "ADV" marks embedded EtherNet as found. A missing
            // configuration or parameter counts as not found, so the nodes stay selectable.
            bool isEtherNetEmbedfound = false;
            bool selectable;
            if (currentConfiguration != null)
            {
                IExtendedAttribute od01attribute = currentConfiguration.GetParameter("O1CT")?.GetAttribute("Value");
                if (od01attribute != null)
                {
                    if (od01attribute.AsString() == "ADV")
                    {
                        isEtherNetEmbedfound = true;
                    }
                }
            }
            // The five tree view nodes below are made unselectable when embedded EtherNet is
            // found, and selectable otherwise.
            selectable = !isEtherNetEmbedfound;

            List<string> etherNetEmbeddedPath = new List<string>();
            etherNetEmbeddedPath.Add("MDL#ExtraDataPM|GRP#ParametersList.TVMenu.EthernetEmbeddedNode|GRP#ParametersList.TVMenu.ProtocolsAndProfiles|ATB#Selectable");
            etherNetEmbeddedPath.Add("MDL#ExtraDataPM|GRP#ParametersList.TVMenu.EthernetEmbeddedNode|GRP#ParametersList.TVMenu.FastDriveReplacement|ATB#Selectable");
            etherNetEmbeddedPath.Add("MDL#ExtraDataPM|GRP#ParametersList.TVMenu.EthernetEmbeddedNode|GRP#ParametersList.TVMenu.DNS|ATB#Selectable");
            etherNetEmbeddedPath.Add("MDL#ExtraDataPM|GRP#ParametersList.TVMenu.EthernetEmbeddedNode|GRP#ParametersList.TVMenu.SNTP|ATB#Selectable");
            etherNetEmbeddedPath.Add("MDL#ExtraDataPM|GRP#ParametersList.TVMenu.EthernetEmbeddedNode|GRP#ParametersList.TVMenu.SNMP|ATB#Selectable");

            // Each path is resolved in the extra-data brick. A missing brick skips everything, and
            // a path that does not resolve to an attribute is skipped alone.
            ParametersManagerBrick extraPmbrick = _baseHandlerManager.GetExtraDataPmBrick();
            if (extraPmbrick != null)
            {
                foreach (string s in etherNetEmbeddedPath)
                {
                    IAttribute selectableAtt = extraPmbrick.GetElement(s) as IAttribute;
                    if (selectableAtt != null)
                    {
                        selectableAtt.ChangeFrom(this, selectable);
                    }
                }
            }
        }
    }
}
