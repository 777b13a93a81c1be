/*
 * Manages the Opal device's parameter configurations: it copies attribute values between and
 * within configurations for save, restore and multi-configuration use, and keeps derived state in
 * the RAM configuration in step with live device values. Channel attributes are resolved to
 * enumeration codes, and those codes to bits of command or logic-input registers or to
 * frequency-threshold checks. Those results pick one of three parameter sets, after which ADxx
 * parameters have their target Modbus-address parameter rewritten from the matching Sxyz value.
 * Value-change handlers re-run these derivations, and most lookups go through
 * GetAttributeOfParameterFromRAM, which yields null when anything on the path is missing. Copy and
 * restore calls bracket their work with DisableConsistency and EnableConsistency, and reset the
 * shared modelCopier before each copy.
 */
namespace OpalParametersManager
{
    #region

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;


    using ArchitectureLayer.Services;

    using CommonDtmComponent.CommonDtmParameterManager;

    using CommonDtmInterfaces;

    using CommonParameterTemplates;


    using GUIManager;

    using KernelInterfaces;

    using OpalInterpreter;


    using OpalParameterTemplates;

    using ParametersManager.Architecture;
    using ParametersManager.Services;
    using ParametersManager.Tools;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Enum;
    using ParametersManager.Valorizations.Attributes.Mixed;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Groups;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;

    #endregion

    public partial class OpalParametersManagerBrick : DtmParameterManagerBrickV2, IAsynchronousServiceLauncher
    {       
        #region Public Types

        /// <summary>
        /// Four configuration slots, Conf0 to Conf3, for the multi-configuration feature.
        /// </summary>
        public enum eMultiConfId
        {
            Conf0,
            Conf1,
            Conf2,
            Conf3
        }

        public enum eConfId
        {
            RAM
        }

        public enum ParamType
        {
            Motor,
            
            User,
            
            Common,

            NotClassified
        }

        /// <summary>
        /// Groups an interpreter with two lookups: one from an attribute to a mnemonic string, and
        /// one from a mnemonic to its parameter. Both dictionaries start empty rather than null, so
        /// callers can add entries without creating them first.
        /// </summary>
        public class struct_GP
        {
            //==================
            //  Public members
            //==================
            public IOpalInterpreter ps3Interpreter = null;
            public Dictionary<IAttribute, string> dicoParamMnemoByAttValue = new Dictionary<IAttribute, string>();
            public Dictionary<string, IParameter> dicoParamByMnemo = new Dictionary<string, IParameter>();
        }
        #endregion

        #region Private Types
        /// <summary>
        /// Attribute identifiers shared by the lookups below; Value is the one passed to
        /// GetAttribute for parameter values.
        /// </summary>
        private static class AttributeNames
        {
            public const string ModbusAddress = "mbAddress";

            public const string Editing = "editing";

            public const string Value = "Value";
        }

        /// <summary>
        /// Identifies the active parameter set. The numeric value is significant: it is written as
        /// a ushort to activeParameterSetAttribute and becomes the first digit in Sxyz parameter
        /// ids, so None (0) must stay zero and the sets must keep the values 1 to 3.
        /// </summary>
        private enum ParameterSet
        {
            None = 0,
            Set1 = 1,
            Set2 = 2,
            Set3 = 3,
        }
        #endregion

        #region Public API

        /// <summary>
        /// Copies sourceAttribute of each parameter in sourceConf to targetAttribute in targetConf,
        /// skipping the MultiConfigExcludedParams group. Consistency is switched off for the copy
        /// so that intermediate values are not checked one by one, and it is switched back on
        /// afterwards.
        /// </summary>
        public void CopyConfiguration(string sourceAttribute, string targetAttribute, IConfiguration sourceConf, IConfiguration targetConf)
        {
            DisableConsistency();

            // The copier keeps its attribute mapping between calls, so it is reset before a new
            // mapping is added.
            this.modelCopier.Reset();
            this.modelCopier.AddAttributeToCopy(sourceAttribute, targetAttribute);
            var excludedGrp = deviceModel.GetGroup("MultiConfigExcludedParams");
            modelCopier.groupToExclude = excludedGrp;
            this.modelCopier.CopyConfiguration(sourceConf, targetConf);

            this.EnableConsistency();
        }

        /// <summary>
        /// Saves the current values into a named slot. For every copied configuration, the Value
        /// attribute of each parameter is copied to the attribute named targetConfName within that
        /// same configuration. RAM and personalize configurations are always copied, and the HMI
        /// presence-token menu and drive signature configurations are copied only when they exist.
        /// </summary>
        public void CopyConfiguration(string targetConfName)
        {           
            DisableConsistency();

            this.modelCopier.Reset();
            this.modelCopier.AddAttributeToCopy(AttributeValue, targetConfName);
            // The SaveRestoreExcludedParams group is assigned once here and is not assigned again
            // before the later copies in this method.
            var excludedGrp = deviceModel.GetGroup("SaveRestoreExcludedParams");
            modelCopier.groupToExclude = excludedGrp;
            this.modelCopier.CopyConfiguration(ramConfiguration, ramConfiguration, true);            

            // Each further configuration gets a fresh Reset and the same Value-to-slot mapping
            // before its copy.
            this.modelCopier.Reset();
            this.modelCopier.AddAttributeToCopy(AttributeValue, targetConfName);
            this.modelCopier.CopyConfiguration(personalizeConfiguration, personalizeConfiguration, true);

            if (hmiPresenceTokenMenuConfiguration != null)
            {
                this.modelCopier.Reset();
                this.modelCopier.AddAttributeToCopy(AttributeValue, targetConfName);
                this.modelCopier.CopyConfiguration(hmiPresenceTokenMenuConfiguration, hmiPresenceTokenMenuConfiguration, true);
            }


            if (driveSignatureConfiguration != null)
            {
                this.modelCopier.Reset();
                this.modelCopier.AddAttributeToCopy(AttributeValue, targetConfName);
                this.modelCopier.CopyConfiguration(driveSignatureConfiguration, driveSignatureConfiguration, true);
            }

            this.EnableConsistency();
            
        }

        /// <summary>
        /// Reverses CopyConfiguration(string): the attribute named sourceConfName is copied back
        /// into Value in the RAM and personalize configurations. The device name is then pushed to
        /// the environment model.
        /// </summary>
        public void RestoreConfiguration(string sourceConfName)
        {
            try
            {
                // If any step throws, consistency is enabled again, RestoreConfigurationInProgress
                // is cleared and the exception goes on to the caller, as in CopyConfiguration.
                this.RestoreConfigurationInProgress = true;
                this.DisableConsistency();

                this.modelCopier.Reset();              
                var excludedGrp = deviceModel.GetGroup("SaveRestoreExcludedParams");
                modelCopier.groupToExclude = excludedGrp;
                // The mapping direction is slot to Value, the opposite of the save in
                // CopyConfiguration.
                this.modelCopier.AddAttributeToCopy(sourceConfName, AttributeValue);
                this.modelCopier.CopyConfiguration(ramConfiguration, ramConfiguration, true);
                
                this.modelCopier.Reset();
                this.modelCopier.AddAttributeToCopy(sourceConfName, AttributeValue);
                this.modelCopier.CopyConfiguration(personalizeConfiguration, personalizeConfiguration, true);
                // Runs after the personalize copy so that it sees the restored values.
                this.UpdateDeviceNameToEnvModel();

                this.EnableConsistency();
                this.RestoreConfigurationInProgress = false;
            }
            catch (Exception)
            {
                this.EnableConsistency();
                this.RestoreConfigurationInProgress = false;
                throw;
            }
        }

        /// <summary>
        /// An empty list causes no call. Otherwise the list is passed on together with the active
        /// GP.
        /// </summary>
        public void UpdateParameters(List<String> listofParameters)
        {
            if (listofParameters.Count>0)
            UpdateParameters(this, listofParameters, this.ActiveGP);
        }
       
        #endregion


        /// <summary>
        /// Updates the active state of the RCB, RFC, FLO and CCS related attributes.
        /// </summary>
        private void CmdAndRefRelatedParamsUpdate()
        {
            // All four channel states are computed on every call, but they are only written below
            // when the device is synchronized.
            bool rcbStatus = this.IsChannelActive(this.rcbAttribute);
            bool r1Status = this.IsChannelActive(this.rfcAttribute);
            bool floStatus = this.IsChannelActive(this.floAttribute);
            bool ccsStatus = this.IsChannelActive(this.ccsAttribute);

            if (this.synchronizationAtt != null && this.synchronizationAtt.AsString().Equals(SynchronizedYes))
            {
                this.CmdAndRefRelatedRcbAttrib.ChangeFrom(this, rcbStatus, true);
                this.CmdAndRefRelatedRfcAttrib.ChangeFrom(this, r1Status, true);
                this.CmdAndRefRelatedFloAttrib.ChangeFrom(this, floStatus, true);
                this.CmdAndRefRelatedCcsAttrib.ChangeFrom(this, ccsStatus, true);
            }
        }

        #region ADxx Logic

        /// <summary>
        /// Recomputes the parameter set from the channel attributes, and records it in
        /// activeParameterSetAttribute even when it is None. For each ADxx id, the digits in the
        /// name give the control number; when a set is active, the matching Sxyz value is pushed to
        /// the Modbus-address parameter the ADxx value points at. Example: set Set2 and id AD05
        /// give control number 5 and Sxyz id S205.
        /// </summary>
        private void ActivateParameterSet()
        {
            ParameterSet paramSet = this.GetActiveParameterSet();

            this.activeParameterSetAttribute.ChangeFrom(this, (ushort)paramSet);

            foreach (string adxxId in this.adxxParameterIds)
            {
                int controlNumber = GetParameterControlNumber(adxxId);
                // With ParameterSet.None no Sxyz id exists, so the switching parameters are left
                // as they are.
                if (paramSet != ParameterSet.None)
                {
                    string sxyzId = BuildSxyzParameterId(paramSet, controlNumber);

                    this.UpdateSwitchingParameterOnValueChange(adxxId, sxyzId);
                }
            }
        }

        /// <summary>
        /// Returns None unless synchronizationAtt reads SynchronizedYes. Channel 2 takes priority:
        /// if it is both active and assigned, the result is Set3. Otherwise, if channel 1 is
        /// assigned, the result is Set2 when channel 1 is active and Set1 when it is not. Example:
        /// cha2 assigned but inactive, cha1 assigned and inactive gives Set1.
        /// </summary>
        private ParameterSet GetActiveParameterSet()
        {
            ParameterSet paramSet = ParameterSet.None;
            
            bool cha1IsActive = this.IsChannelActive(this.cha1Attribute);
            bool cha2IsActive = this.IsChannelActive(this.cha2Attribute);
            bool cha1IsAssigned = this.IsChannelAssigned(this.cha1Attribute);
            bool cha2IsAssigned = this.IsChannelAssigned(this.cha2Attribute);

            if (this.synchronizationAtt != null && this.synchronizationAtt.AsString().Equals(SynchronizedYes))
            {
                if (cha2IsActive && cha2IsAssigned)
                {
                    paramSet = OpalParametersManagerBrick.ParameterSet.Set3;
                }
                else if (cha1IsAssigned)
                {
                    paramSet = cha1IsActive ? OpalParametersManagerBrick.ParameterSet.Set2 : OpalParametersManagerBrick.ParameterSet.Set1;
                }
            }

            return paramSet;
        }

        // Note: To ensure a reset of modbus address value of switching parameter if that is not present in 
        // the current switching configuration, ADxx parameter value is to be considered 'Not Used', if corresponding
        // modbus address is not present in the current switching, configuration. 
        private void UpdateSwitchingParameterOnValueChange(string adxxParameterId, string sxyzParameterId)
        {
            // Both ids must be non-empty, and the ADxx, Sxyz and target Value attributes must all
            // be found in RAM; otherwise nothing is written.
            if (!string.IsNullOrEmpty(adxxParameterId) && !string.IsNullOrEmpty(sxyzParameterId))
            {
                IAttribute adxxValueAtt = this.GetAttributeOfParameterFromRAM(adxxParameterId, AttributeValue);
                if (adxxValueAtt != null)
                {
                    IAttribute sxyzValueAtt = this.GetAttributeOfParameterFromRAM(sxyzParameterId, AttributeValue);
                    if (sxyzValueAtt != null)
                    {
                        string modbusAddParameterId = string.Empty;

                        int numeric = 0;
                        // The ADxx value is used as an integer key into modbusAddressParameterId.
                        // It is parsed from the invariant-culture string of its raw object, and a
                        // value that is not an integer or not a key stops the update.
                        if (int.TryParse(adxxValueAtt.AsObject().ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out numeric)
                            && this.modbusAddressParameterId.TryGetValue(numeric, out modbusAddParameterId))
                        {
                            IAttribute valueAtt = this.GetAttributeOfParameterFromRAM(modbusAddParameterId, AttributeValue);
                            if (valueAtt != null)
                            {
                                // Starts as the raw Sxyz value; when a switching parameter handles
                                // it, this is replaced by that parameter's displayed value.
                                object newSwitchValue = sxyzValueAtt.AsObject();
                                object[] result = null;
                                bool handledBySwitchingParameter = false;

                                if (this.switchingConfiguration != null)
                                {
                                    IParameter modbusParam;
                                    // The switching copy of the target parameter is looked up
                                    // under its id plus SwitchingParameterSuffix.
                                    if ((modbusParam = this.switchingConfiguration.GetParameter(modbusAddParameterId + OpalParametersManagerBrick.SwitchingParameterSuffix)) != null)
                                    {
                                        // This is mandatory because the SwitchingParameter is not a copy of the RAM Parameter
                                        // So if we do not convert the value retrieving we will have an value not coerced !
                                        IExtendedAttribute modbusAddressAttributeInSwitchingConfiguration = modbusParam.GetAttribute(AttributeValue);
                                        IAttribute modbusValueAttributeInSwitchingConfiguration = modbusAddressAttributeInSwitchingConfiguration as IAttribute;
                                        if (modbusAddressAttributeInSwitchingConfiguration != null)
                                        {
                                            // Once the switching parameter's attribute is found,
                                            // the plain conversion below is skipped. If the Sxyz
                                            // value then fails to parse as an int, result stays
                                            // null and nothing is written.
                                            handledBySwitchingParameter = true;
                                            int newSwitchValueNumeric;
                                            if (int.TryParse(newSwitchValue.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out newSwitchValueNumeric))
                                            {
                                                // The switching attribute is written with a short
                                                // when the RAM target is an Int16MixedAttribute and
                                                // with an int otherwise, so the value fits the
                                                // target's type.
                                                if (valueAtt is Int16MixedAttribute /*length 2*/)
                                                {
                                                    modbusValueAttributeInSwitchingConfiguration.ChangeFrom(this, (short)newSwitchValueNumeric);
                                                }
                                                else /*Length 1*/
                                                {
                                                    modbusValueAttributeInSwitchingConfiguration.ChangeFrom(this, newSwitchValueNumeric);
                                                }

                                                // Reading the displayed value back gives the value
                                                // as coerced by the switching attribute; this is
                                                // converted again against the RAM attribute.
                                                newSwitchValue = modbusAddressAttributeInSwitchingConfiguration.AsDisplayedValue();
                                                result = this.Kernel.ServicesManager.ExecuteInternalService(
                                                    ParametersManagerServicesId,
                                                    new object[] 
                                                        {
                                                            PMServicesType.RawToDisplayed, 
                                                            valueAtt, 
                                                            newSwitchValue.ToString()
                                                        }
                                                        );
                                            }
                                        }

                                    }


                                }

                                // With no switching configuration or no switching parameter, the
                                // raw Sxyz value goes straight to the RawToDisplayed service for
                                // the RAM attribute.
                                if (!handledBySwitchingParameter)
                                {
                                    // convert raw value to displayed value
                                    result = this.Kernel.ServicesManager.ExecuteInternalService(
                                    ParametersManagerServicesId,
                                        new object[] 
                                                    {
                                                        PMServicesType.RawToDisplayed, 
                                                        valueAtt, 
                                                        newSwitchValue.ToString()
                                                    }
                                                );
                                }

                                // The service reply is used only when its first element is
                                // present; any other reply leaves the target untouched.
                                if (result != null && result.Length > 0 && result[0] != null)
                                {
                                    // Update Instrument P for Edit mode values
                                    string displayEditordValue = result[0].ToString();
                                    this.WriteEditModeValue(modbusAddParameterId, displayEditordValue);
                                }                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a displayed value into the RAM parameter's Value attribute through the parameters
        /// manager service. The unit suffix is stripped first, then SetValue is issued, and after
        /// that UpdateRawValue so the raw value follows the newly set one. An empty id or a missing
        /// attribute makes this a no-op.
        /// </summary>
        private void WriteEditModeValue(string parameterId, string displayValue)
        {
            if (!string.IsNullOrEmpty(parameterId))
            {
                IAttribute valueAtt = this.GetAttributeOfParameterFromRAM(parameterId, AttributeValue);
                if (valueAtt != null)
                {
                    string rawValue = GetValueWithoutUnit(displayValue);

                    this.Kernel.ServicesManager.ExecuteInternalService(
                            ParametersManagerServicesId,
                                new object[]
                               {
                                    PMServicesType.SetValue, valueAtt, rawValue
                               }
                           );
                    this.Kernel.ServicesManager.ExecuteInternalService(
                              ParametersManagerServicesId,
                                  new object[]
                                 {
                                    PMServicesType.UpdateRawValue,
                                    valueAtt,
                                 }
                             );
                }
            }
        }

        /// <summary>
        /// Keeps the text before the first space. Example: "50.0 Hz" gives "50.0", and text with no
        /// space is returned whole. Null or empty input gives an empty string, and a leading space
        /// also yields an empty string because the first split element is empty.
        /// </summary>
        private static string GetValueWithoutUnit(string numericText)
        {
            if (string.IsNullOrEmpty(numericText))
            {
                return string.Empty;
            }

            string rawValue = string.Empty;
            string[] splittedDigitsAndUnit = numericText.Split(new char[] { ' ' });
            if (splittedDigitsAndUnit.Length > 0)
            {
                rawValue = splittedDigitsAndUnit[0];
            }

            return rawValue;
        }

        /// <summary>
        /// Takes the first run of digits in the name as the control number. Example: "AD12" gives
        /// 12. A name with no digits, or digits too large for an int, gives 0.
        /// </summary>
        private static int GetParameterControlNumber(string parameterName)
        {
            Regex indexRegex = new Regex(@"(?<Index>\d+)", RegexOptions.Compiled);
            string indexAsString = indexRegex.Match(parameterName).Groups["Index"].Value;

            int indexAsInt = 0;
            int.TryParse(indexAsString, NumberStyles.Integer, CultureInfo.CurrentCulture, out indexAsInt);

            return indexAsInt;
        }

        /// <summary>
        /// Formats "S", the set number and the control number padded to two digits. Example: Set3
        /// and 7 give "S307"; numbers of 100 or more produce three digits.
        /// </summary>
        private static string BuildSxyzParameterId(ParameterSet parameterSet, int parameterNumber)
        {
            return string.Format("S{0}{1}", (int)parameterSet, parameterNumber.ToString("d2", CultureInfo.InvariantCulture));
        }
        #endregion

        /// <summary>
        /// Both the output frequency and the threshold are converted from displayed to raw values
        /// before comparing, so units and scaling match. The result is true only while
        /// motorRunningStatus is set and both raw values parse as integers, with equality counting
        /// as exceeded. Example: raw 500 against threshold 500 gives true.
        /// </summary>
        private bool FrequencyThresholdExceeded(IAttribute frequencyThresholdAttribute)
        {
            bool frequencyThresholdHasBeenExceeded = false;

            // Get the internal value for output frequency.
            string outputFrequencyValue = GetRawValueFromDisplayedValue(frhAttribute.AsDisplayedValue(), frhAttribute.Parent.Id);

            // Get the internal value for the threshold.
            string frequencyThresholdValue = GetRawValueFromDisplayedValue(frequencyThresholdAttribute.AsDisplayedValue(), frequencyThresholdAttribute.Parent.Id);

            int outputFrequency;
            int frequencyThreshold;
            if (motorRunningStatus != null && motorRunningStatus.AsBoolean() &&
                int.TryParse(outputFrequencyValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out outputFrequency) &&
                int.TryParse(frequencyThresholdValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out frequencyThreshold))
            {
                frequencyThresholdHasBeenExceeded = outputFrequency >= frequencyThreshold;
            }

            return frequencyThresholdHasBeenExceeded;
        }

        /// <summary>
        /// Maps FTA to the ftdAttribute threshold and F2A to the f2dAttribute threshold; any other
        /// code gives false.
        /// </summary>
        private bool IsFRHActive(string code)
        {
            bool threholdHasBeenExceed = false;
            switch (code)
            {
                case "FTA":
                    threholdHasBeenExceed = FrequencyThresholdExceeded(this.ftdAttribute);
                    break;
                case "F2A":
                    threholdHasBeenExceed = FrequencyThresholdExceeded(this.f2dAttribute);
                    break;
            }

            return threholdHasBeenExceed;
        }

        /// <summary>
        /// Checks the LI bit in the il1rAttribute register value.
        /// </summary>
        private bool IsLIActive(string liName)
        {
            return IsLIRegisterBitActive(liName, il1rAttribute.AsString());
        }

        /// <summary>
        /// The CMD helpers pair a code prefix with the register attribute whose bits it tests: CD
        /// with cmdAttribute, C1 to C3 with cmd1 to cmd3, and C5 with cmd4Attribute.
        /// </summary>
        private bool IsCMDActive(string cmdName)
        {
            return IsCommandRegisterBitActive("CD", cmdName, cmdAttribute.AsString());
        }

        private bool IsCMD1Active(string cmdName)
        {
            return IsCommandRegisterBitActive("C1", cmdName, cmd1Attribute.AsString());
        }

        private bool IsCMD2Active(string cmdName)
        {
            return IsCommandRegisterBitActive("C2", cmdName, cmd2Attribute.AsString());
        }

        private bool IsCMD3Active(string cmdName)
        {
            return IsCommandRegisterBitActive("C3", cmdName, cmd3Attribute.AsString());
        }

        private bool IsCMD4Active(string cmdName)
        {
            return IsCommandRegisterBitActive("C5", cmdName, cmd4Attribute.AsString());
        }

        /// <summary>
        /// A channel counts as unassigned only when its enumeration code is exactly "NO". An empty
        /// code, returned when the Value attribute is not enumerable, counts as assigned.
        /// </summary>
        private bool IsChannelAssigned(IAttribute channelAttribute)
        {
            string displayedValue = channelAttribute.AsDisplayedValue();

            string code = this.GetCodeOfEnumeration(channelAttribute.Parent.Id, displayedValue);

            return !string.Equals(code, "NO");
        }

        /// <summary>
        /// Turns the channel's displayed value into its enumeration code and dispatches on the
        /// prefix. LI codes test a logic-input bit, CD, C1, C2, C3 and C5 test command-register
        /// bits, and FTA or F2A test a frequency threshold. Prefixes match case-insensitively,
        /// while FTA and F2A must match exactly. Unknown or empty codes give false.
        /// </summary>
        private bool IsChannelActive(IAttribute channelAttribute)
        {
            string displayedValue = channelAttribute.AsDisplayedValue();
            string code = this.GetCodeOfEnumeration(channelAttribute.Parent.Id, displayedValue);

            bool isActive = false;

            if (code != null)
            {
                if (code.StartsWith("LI", StringComparison.OrdinalIgnoreCase))
                {
                    isActive = this.IsLIActive(code);
                }
                else if (code.StartsWith("CD", StringComparison.OrdinalIgnoreCase))
                {
                    isActive = this.IsCMDActive(code);
                }
                else if (code.StartsWith("C1", StringComparison.OrdinalIgnoreCase))
                {
                    isActive = this.IsCMD1Active(code);
                }
                else if (code.StartsWith("C2", StringComparison.OrdinalIgnoreCase))
                {
                    isActive = this.IsCMD2Active(code);
                }
                else if (code.StartsWith("C3", StringComparison.OrdinalIgnoreCase))
                {
                    isActive = this.IsCMD3Active(code);
                }
                else if (code.StartsWith("C5", StringComparison.OrdinalIgnoreCase))
                {
                    isActive = this.IsCMD4Active(code);
                }
                else if (code.Equals("FTA") || code.Equals("F2A"))
                {
                    isActive = this.IsFRHActive(code);
                }
            }

            return isActive;

        }

        /// <summary>
        /// Returns an empty string when the parameter's Value attribute is missing or is not an
        /// enumerable attribute.
        /// </summary>
        private string GetCodeOfEnumeration(string parameterId, string displayedValue)
        {
            string code = string.Empty;

            IEnumerableAttribute enumerableAttribute = this.GetAttributeOfParameterFromRAM(parameterId, AttributeValue) as IEnumerableAttribute;
            if (enumerableAttribute != null)
            {
                code = enumerableAttribute.GetCodeValueFromDisplayedValue(displayedValue);
            }

            return code;
        }

        /// <summary>
        /// Converts through the DisplayedToRaw service of the parameters manager. The result is
        /// empty when the attribute is missing, the displayed text is empty, or the service returns
        /// no first element; callers then fail their integer parse.
        /// </summary>
        private string GetRawValueFromDisplayedValue(string displayedValue, string parameterId)
        {
            string code = string.Empty;

            IAttribute valueAttribute = this.GetAttributeOfParameterFromRAM(parameterId, AttributeValue);
            if (valueAttribute != null && !string.IsNullOrEmpty(displayedValue))
            {
                object[] result = this.Kernel.ServicesManager.ExecuteInternalService(
                    ParametersManagerServicesId,
                    new object[] 
                    {
                        PMServicesType.DisplayedToRaw, 
                        valueAttribute, 
                        displayedValue
                    }
                    );
                if (result != null && result.Length > 0 && result[0] != null)
                {
                    code = result[0].ToString();
                }
            }

            return code;
        }

        /// <summary>
        /// Returns the openingTheSavedProject flag as it stands.
        /// </summary>
        public bool IsSavedProject()
        {
            return openingTheSavedProject;
        }

        #region Get Attribute
        /// <summary>
        /// Looks up attributes only in the RAM configuration. It returns null when either id is
        /// null or empty, when the RAM configuration is not yet set, or when the parameter is
        /// absent.
        /// </summary>
        protected IAttribute GetAttributeOfParameterFromRAM(string parameterId, string attributeId)
        {
            if (!string.IsNullOrEmpty(parameterId) && !string.IsNullOrEmpty(attributeId) && ramConfiguration != null)
            {
                IParameter param;
                if ((param = this.ramConfiguration.GetParameter(parameterId)) != null)
                {
                    return param.GetAttribute(attributeId);
                }
            }

            return null;
        }
        #endregion



        #region Helpers

        /// <summary>
        /// The part of the name after the prefix is taken as a bit index into the register value.
        /// Example: prefix CD, name "CD03" and value "10" (binary 1010) give bit 3, which is set,
        /// so the result is true. The index must lie between 0 and 15, the range of the 16-bit
        /// array.
        /// </summary>
        private static bool IsCommandRegisterBitActive(string prefix, string m_name, string currentValue)
        {
            bool isActive = false;
            int parsedCMDX;
            if (m_name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) &&
                int.TryParse(m_name.Substring(prefix.Length), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedCMDX))
            {
                BitArray bits = GetBits(currentValue);
                // When the register value is not a valid ushort, GetBits returns null and the bit
                // counts as inactive.
                isActive = bits?[parsedCMDX] ?? false;
            }

            return isActive;
        }

        /// <summary>
        /// LI numbers are one-based, so LI1 tests bit 0 and LI16 tests bit 15. Example: value "4"
        /// (binary 100) makes LI3 active. A name whose suffix does not parse gives false.
        /// </summary>
        private static bool IsLIRegisterBitActive(string m_name, string currentValue)
        {
            bool isActive = false;
            int parsedLINumber;
            const string m_lineIndentifier = "LI";
            if (m_name.StartsWith(m_lineIndentifier, StringComparison.OrdinalIgnoreCase) &&
                int.TryParse(m_name.Substring(m_lineIndentifier.Length), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedLINumber))
            {
                // LI index minus 1 will obtain the correct bit of LI1R.
                int index = parsedLINumber - 1;

                BitArray bits = GetBits(currentValue);
                isActive = bits?[index] ?? false;
            }

            return isActive;
        }

        /// <summary>
        /// Parses the register text as an unsigned 16-bit value; BitConverter's two bytes give a
        /// 16-bit array. Negative, oversized or non-numeric text returns null.
        /// </summary>
        private static BitArray GetBits(string value)
        {
            ushort parsedValue;
            if (ushort.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedValue))
            {
                return new BitArray(BitConverter.GetBytes(parsedValue));
            }

            return null;
        }
        #endregion

        #region events

        // ReSharper disable once UnusedMember.Local
        private void frhAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // A change in output frequency can cross an FTA or F2A threshold, so the parameter set
            // is re-evaluated.
            this.ActivateParameterSet();
        }
             
        private void chaxAttribute_ValueChanged(object sender, IAttribute attribute)
        {            
            // A channel assignment change can alter both assignment and activity, so the set is
            // recomputed.
            this.ActivateParameterSet();            
        }

        // ReSharper disable once UnusedMember.Local
        private void motorRunningAtt_ValueChanged(object sender, IAttribute attribute)
        {
            // Motor running status gates the frequency-threshold checks, so the set is recomputed
            // after the gating-off status is refreshed.
            this.UpdateGattingOffStatus();
            this.ActivateParameterSet();
        }
        // ReSharper disable once UnusedMember.Local
        private void registerBitAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Register bits drive both channel activity and the command and reference flags, so
            // both are refreshed.
            this.ActivateParameterSet();
            this.CmdAndRefRelatedParamsUpdate();
        }
        // ReSharper disable once UnusedMember.Local
        private void rcbAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Only the command and reference flags depend on RCB here, so the parameter set is not
            // recomputed.
            this.CmdAndRefRelatedParamsUpdate();
        }
        #endregion

        /// <summary>
        /// Brings persisted applicative states back to their defaults: AllowModification is forced
        /// to true and ProcessParameterModified to false, both through ChangeFrom with the extra
        /// true argument. If the ControlParameters state holds any text, the kernel is switched to
        /// control-interface-plus; this method never switches it back off.
        /// </summary>
        private void ResetAnyPesistedAttributes()
        {
            // Reset 'modifyPossibility' attribute if it has been 'false' in the current persisted state
            IAttribute allowModificationAttribute = systExtraPMPort.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#AllowModification");
            if (allowModificationAttribute != null && !allowModificationAttribute.AsBoolean())
            {
                allowModificationAttribute.ChangeFrom(this, true, true);
            }
            // Reset 'ProcessParameterModifiedSinceLastProgramming' attribute if it has been 'true' in the current persisted state
            IAttribute processParameterModifiedSinceLastProgrammingAttribute = systExtraPMPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified");
            if (processParameterModifiedSinceLastProgrammingAttribute != null && processParameterModifiedSinceLastProgrammingAttribute.AsBoolean())
            {
                processParameterModifiedSinceLastProgrammingAttribute.ChangeFrom(this, false, true);
            }

            if (systExtraPMPort != null)
            {
                IAttribute controlParametersAttribute = systExtraPMPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ControlParameters");
                if (controlParametersAttribute != null)
                {
                    string controlParams = controlParametersAttribute.AsString();
                    if (!this.kernel.IsControlInterfacePlus && !string.IsNullOrEmpty(controlParams))
                    {
                        this.kernel.IsControlInterfacePlus = true;

                    }
                }
            }

        }

        // Note: FDS1 value change event does not indicate assignment of FDR0 value.
        // Hence polling based check is performed for FDS0 value change in master tree manager.
        // If required, FDS1 value change event can be used somewhere else.
        private void UpdateFdrStatus()
        {
            // The FDS0 and FDR0 parameters come from the RAM configuration, while the status text
            // target comes from the extra-data port.
            this.fdrStatusAttribute = systExtraPMPort.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#FdrStatus");
            // To update the fault code with "Assignment"+"Value of Fault".
            IParameter fdrStatusParameterFds = this.deviceModel.GetConfiguration(OpalParametersManagerBrick._ramConfigurationId).GetParameter("FDS0");
            IParameter fdrStatusParameterFdr = this.deviceModel.GetConfiguration(OpalParametersManagerBrick._ramConfigurationId).GetParameter("FDR0");
            if (fdrStatusParameterFds != null && this.fdrStatusAttribute != null && fdrStatusParameterFdr != null)
            {
                this.fds1ValueAttribute = fdrStatusParameterFds.GetAttribute(AttributeValue);
                this.fdr0ValueAttribute = fdrStatusParameterFdr.GetAttribute(AttributeValue);
                if (this.fds1ValueAttribute != null)
                {
                    // Both FDS0 and FDR0 value changes route to the same handler, so a change to
                    // either can refresh the combined status text.
                    this.fds1ValueAttribute.ValueChanged += new IAttributeValueChangedHandler(this.Fds1ValueAttributeOnValueChanged);
                }

                if (this.fdr0ValueAttribute != null)
                {
                    this.fdr0ValueAttribute.ValueChanged += new IAttributeValueChangedHandler(this.Fds1ValueAttributeOnValueChanged);
                }

                // Called once here so the status is filled before any value changes.
                this.UpdateFdrStatusMessage();
            }
        }

        // To update the fault code with "Assignment"+"Value of Fault".
        private void UpdateFdrStatusMessage()
        {
            // When synchronized, the status becomes the FDS0 displayed value, " : ", and the FDR0
            // displayed value. When not synchronized, it is cleared to an empty string.
            if (this.synchronizationAtt != null && this.synchronizationAtt.AsString().Equals(SynchronizedYes))
            {
                if (this.fds1ValueAttribute != null && this.fdrStatusAttribute != null && this.fdr0ValueAttribute != null)
                {
                    string displayedValue = fds1ValueAttribute.AsDisplayedValue() + " : " + this.fdr0ValueAttribute.AsDisplayedValue();
                    this.fdrStatusAttribute.ChangeFrom(this, displayedValue);
                }
            }
            else
            {
                this.fdrStatusAttribute.ChangeFrom(this, string.Empty);
            }
        }

        /// <summary>
        /// Follows the Topology model through System_Current and Drive_Current to the
        /// Drive_Identification parameter. It then keeps that parameter's Drive_Family attribute
        /// and subscribes to its changes. If the path cannot be followed, a previously stored
        /// driveIdentCurrentParam is still used.
        /// </summary>
        private void InvokeDriveFamilyAttributeValueChangeEvent()
        {
            if (this.systDevicePMPort != null)
            {
                IModel devicemodel = this.systDevicePMPort.GetModel("Topology");
                if (devicemodel != null)
                {
                    IConfiguration systemCurrentConfiguration = devicemodel.GetConfiguration("System_Current");
                    if (systemCurrentConfiguration != null)
                    {
                        IConfiguration driveCurrentConfiguration = systemCurrentConfiguration.GetSubConfiguration("Drive_Current");
                        if (driveCurrentConfiguration != null)
                        {
                            this.driveIdentCurrentParam = driveCurrentConfiguration.GetParameter("Drive_Identification");
                        }
                    }
                }
            }
            if (this.driveIdentCurrentParam != null)
            {
                this.driveFamily = this.driveIdentCurrentParam?.GetAttribute("Drive_Family");
                this.driveFamily.ValueChanged += this.DriveFamilyAttribute_ValueChanged;
            }
        }

        // Whenever driveFamily attribute value changes, this method updates the treeview
        private void DriveFamilyAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                // A null attribute is ignored; otherwise the tree view nodes are brought in line
                // with the new family.
                this.UpdateTreeViewCompleteSettingsNodes(attribute);
            }
        }

        /// <summary>
        /// For the "Standard" drive family, the embedded encoder tree node is made visible and the
        /// EmbeddedEncoderConfiguration group is added under the complete settings group. For any
        /// other family, the node is hidden and the subgroup is removed by name. Nothing changes
        /// when the kernel, the extra-data brick, the visibility attribute or the complete settings
        /// group is missing.
        /// </summary>
        private void UpdateTreeViewCompleteSettingsNodes(IAttribute m_driveFamily)
        {
            if (this.kernel != null)
            {
                var parametersManagerBrick = this.kernel.ElementsProvider.GetElement(EXTRADATAPM) as ParametersManagerBrick;
                if (parametersManagerBrick != null)
                {
                    var extendedAtt = parametersManagerBrick.GetElement("MDL#ExtraDataPM|GRP#ParametersList.TVMenu.CompleteSettingsNode|GRP#ParametersList.TVMenu.EmbeddedEncoderNode|ATB#Visibility") as IAttribute;
                    IGroup compSettingGrp = this.deviceModel?.GetGroup(CompleteSettings_Group);
                    if (extendedAtt != null && compSettingGrp != null)
                    {
                        string embeddedEncoderGrpName = "EmbeddedEncoderConfiguration";

                        if (m_driveFamily.AsString().Equals("Standard"))
                        {
                            extendedAtt.ChangeFrom(this, true, true);
                            var embeddedEncoderGroup = this.deviceModel?.GetGroup(embeddedEncoderGrpName);
                            if (embeddedEncoderGroup != null)
                            {
                                compSettingGrp.AddSubGroup(embeddedEncoderGroup);
                            }
                        }
                        else
                        {
                            extendedAtt.ChangeFrom(this, false, true);
                            compSettingGrp.RemoveSubGroup(embeddedEncoderGrpName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to get the list of Monitored Parameters
        /// </summary>
        public List<string> GetListOfMonitoredParameters()
        {
            // Keeps the monitored parameters not found in MonitoredSettingsParamList, in their
            // original order and with duplicates kept. When that list is null, the result is
            // empty.
            List<string> filteredlist = new List<string>();
            if (this.monitoredParameters != null)
            {
                foreach (var item in monitoredParameters)
                {
                    if (MonitoredSettingsParamList != null && !MonitoredSettingsParamList.Contains(item))
                    {
                        filteredlist.Add(item);
                    }
                }
            }
            return filteredlist;
        }

        /// <summary>
        /// Each of the three SNMP community names is cut at its first NUL run and written back.
        /// Names whose parameter is missing are skipped.
        /// </summary>
        private void UpdateCommunityNameParameters()
        {
            var getName = deviceModel?.GetConfiguration("SNMPAdvanced")?.GetParameter("GetCommunityName")?.GetAttribute(AttributeValue);
            var setName = deviceModel?.GetConfiguration("SNMPAdvanced")?.GetParameter("SetCommunityName")?.GetAttribute(AttributeValue);
            var trapName = deviceModel?.GetConfiguration("SNMPAdvanced")?.GetParameter("TrapCommunityName")?.GetAttribute(AttributeValue);

            if (getName != null)
            {
                string updateName = RemoveInvalidCharacters(getName.AsString());
                getName.ChangeFrom(this, updateName, true);
            }

            if (setName != null)
            {
                string updateName = RemoveInvalidCharacters(setName.AsString());
                setName.ChangeFrom(this, updateName, true);
            }

            if (trapName != null)
            {
                string updateName = RemoveInvalidCharacters(trapName.AsString());
                trapName.ChangeFrom(this, updateName, true);
            }
        }

        /// <summary>
        /// Returns null when there is no active GP or it has no interpreter.
        /// </summary>
        public string GetParameterUnitId(IParameter parameter)
        {
            return this.ActiveGP?.ps3Interpreter?.GetParameterUnitId(parameter.Id);
        }

        /// <summary>
        /// Keeps the first non-empty piece before a NUL, or the piece after the first NUL when the
        /// text starts with one. Examples: "public\0\0" gives "public" and "\0public" gives
        /// "public", while "\0\0x" gives an empty string. Text without NUL is returned unchanged.
        /// </summary>
        private string RemoveInvalidCharacters(string value)
        {
            if (value.Contains("\0"))
            {
                var splitIndexes = value.Split('\0');
                if (splitIndexes.Length > 0)
                {
                    if (splitIndexes[0] != string.Empty)
                    {
                        value = splitIndexes[0];
                    }
                    else
                    {
                        value = splitIndexes[1];
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Parameters with linked attributes are identified by their mnemonic; all others by their
        /// Id.
        /// </summary>
        private string GetParameterId(DeviceParameter deviceParameter)
        {
            string parameterId = deviceParameter.Id;
            if (deviceParameter.HasLinkedAttributes())
            {
                parameterId = deviceParameter.Mnemo;
            }
            
            return parameterId;
        }

        /// <summary>
        /// Order matters: the device model must be loaded before the RAM configuration is read from
        /// it, and the device brick is needed for the function and protection managers.
        /// Pretreatments runs last, after all these fields are set.
        /// </summary>
        public override void InitializeDtmSpecificHandlers()
        {
            deviceModel = GetModel(DevicePMModelId);
            ramConfiguration = deviceModel.GetConfiguration(_ramConfigurationId);
            systemDevice = _systemDeviceBrick = _baseHandlerManager.GetSystemDevice() as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
            opalParameterHandler = _baseHandlerManager.DtmParameterHandler as OpalParameterHandler;
            opalTopologyHandler = _baseHandlerManager.DtmTopologyHandler as OpalTopologyHandler;
            RENLAVO.SysDev.Architecture.DeviceBrick deviceBrick = ((IBaseHandler)_baseHandlerManager).GetDtmDeviceBrick();
            functionManager = deviceBrick.FunctionManager;
            protectionManager = new CommonDtmShared.Protection.ProtectionManager(deviceBrick);
            Pretreatments(false);
        }

        public override void ReleaseDtmSpecificHandlers()
        {
        }

    }



    
}
