/*
 * Converts parameter values between the displayed form shown to users and the raw form held by the
 * device model, and manages consistency checking, the device name, visibility lists and OEM
 * factory settings. Most methods start from a parameter's configuration id and look up the
 * matching struct_GP in dicoGpByConfId. That entry's ps3Interpreter does the conversion, range or
 * unit work for the mnemonics it knows; otherwise the value stored on the model attribute is used.
 * EnableConsistency and DisableConsistency toggle the interpreters and the attribute range checks
 * together under LockAccess. The OEM methods copy attribute pairs through modelCopier and then
 * refresh factory-value attributes of the active struct_GP.
 */
namespace OpalParametersManager
{
    using CommonDtmComponent.CommonDtmParameterManager;
    using CommonDtmInterfaces;
    using CommonDtmShared;
    using CommonParameterTemplates;
    using CommonParametersManager;
    using KernelInterfaces;
    using OpalInterpreter;
    using OpalParameterTemplates;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Tools;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Enum;
    using ParametersManager.Valorizations.Attributes.Mixed;
    using ParametersManager.Valorizations.Groups;
    using ParametersManager.Valorizations.Parameters;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Globalization;

    public partial class OpalParametersManagerBrick : DtmParameterManagerBrickV2, ArchitectureLayer.Services.IAsynchronousServiceLauncher
    {

        /// <summary>
        /// Returns displayedValue unchanged unless the attribute is one of the listed integer
        /// types, or an enumerable attribute whose text IsNumeric accepts, and its parameter sits
        /// in a configuration that has a struct_GP entry. In that case the interpreter converts the
        /// text, or the stored attribute value is read when the interpreter does not know the
        /// mnemonic.
        /// </summary>
        public string TransformDisplayedValueToRealValue(IAttribute relatedAttribute, string displayedValue)
        {
            // This default is what callers get for orphan attributes, non-numeric types and
            // configurations with no interpreter entry.
            string value = displayedValue;
            if (relatedAttribute.Parent != null)
            {
                IParameter relatedParam = relatedAttribute.GetRelatedParameterByAttribute();
                if (relatedAttribute is Int16Attribute ||
                    relatedAttribute is UInt16Attribute ||
                    relatedAttribute is Int32Attribute ||
                    relatedAttribute is UInt16Attribute ||
                    relatedAttribute is UInt32Attribute ||
                    (relatedAttribute is IEnumerableAttribute && IsNumeric(displayedValue, relatedParam.Id)))
                {
                    // Only parameters owned directly by a configuration can be resolved, because
                    // the configuration id is the key into dicoGpByConfId.
                    if (relatedParam.Parent is IConfiguration)
                    {
                        IConfiguration relatedConfig = relatedParam.Parent as IConfiguration;
                        string configId = string.Empty;
                        if (relatedConfig != null)
                        {
                            configId = relatedConfig.Id;
                            if (dicoGpByConfId.ContainsKey(configId))
                            {
                                struct_GP gp = dicoGpByConfId[configId];
                                if (gp != null)
                                {
                                    // An attribute mapped in dicoParamMnemoByAttValue is converted
                                    // under the mnemonic it is mapped to, not under its parent's
                                    // id.
                                    if (gp.dicoParamMnemoByAttValue.ContainsKey(relatedAttribute))
                                    {
                                        IOpalInterpreter Iops3interpreter = gp.ps3Interpreter;
                                        string mnemo = gp.dicoParamMnemoByAttValue[relatedAttribute];
                                        if (Iops3interpreter.ParameterMnemos.Contains(mnemo))
                                        {
                                            try
                                            {
                                                // A null input and any exception from the
                                                // interpreter both yield null, so callers must treat
                                                // null as "not convertible" rather than as the
                                                // unchanged text.
                                                value = null;
                                                if (displayedValue != null)
                                                {
                                                    // The interpreter's result is turned into text with
                                                    // the invariant culture, so a value such as 1500
                                                    // never gains a thousands separator.
                                                    value = Convert.ToString(Iops3interpreter.TransformDisplayedValueToRealValue(mnemo, displayedValue), CultureInfo.InvariantCulture);
                                                }
                                            }
                                            catch
                                            {
                                                value = null;
                                            }
                                        }
                                        else
                                        {
                                            // Without interpreter knowledge of the mnemonic, the
                                            // real value comes from the configuration's own
                                            // parameter attribute, and displayedValue is ignored.
                                            value = relatedConfig.GetParameter(mnemo).GetAttributeValue(relatedAttribute.Id);
                                        }
                                    }
                                    else if (relatedAttribute.Id == "Conf0Value")
                                    {
                                        // Conf0Value attributes are not in the mnemonic map, so
                                        // the owning parameter's id is used as the mnemonic
                                        // instead; the conversion then follows the same rules as
                                        // above.
                                        string mnemo = relatedAttribute.Parent.Id;
                                        IOpalInterpreter Iops3interpreter = gp.ps3Interpreter;
                                        if (Iops3interpreter.ParameterMnemos.Contains(mnemo))
                                        {
                                            try
                                            {
                                                value = null;
                                                if (displayedValue != null)
                                                {
                                                    value = Convert.ToString(Iops3interpreter.TransformDisplayedValueToRealValue(mnemo, displayedValue), CultureInfo.InvariantCulture);
                                                }
                                            }
                                            catch
                                            {
                                                value = null;
                                            }
                                        }
                                        else
                                        {
                                            value = relatedConfig.GetParameter(mnemo).GetAttributeValue(relatedAttribute.Id);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Returns the interpreter's table of enumeration labels to numeric codes for a mapped
        /// enumerable attribute, or null when the attribute is not enumerable, has no parent
        /// parameter under a configuration, is not in dicoParamMnemoByAttValue, or its mnemonic is
        /// unknown to the interpreter.
        /// </summary>
        public Dictionary<string, int> GetEnumIdsAndPossibleValues(IAttribute attribute)
        {
            Dictionary<string, int> possibleValues = null;
            if (attribute.Parent != null)
            {
                IParameter relatedParameter = null;
                IParameter relatedParam = attribute.Parent as IParameter;
                if (relatedParam != null)
                {
                    relatedParameter = relatedParam;
                }

                if (attribute is IEnumerableAttribute)
                {
                    if (relatedParameter?.Parent is IConfiguration)
                    {
                        string configId = ((IConfiguration)relatedParameter.Parent).Id;
                        if (dicoGpByConfId.ContainsKey(configId))
                        {
                            struct_GP gp = dicoGpByConfId[configId];
                            if (gp != null && gp.dicoParamMnemoByAttValue.ContainsKey(attribute))
                            {
                                IOpalInterpreter Iops3interpreter = gp.ps3Interpreter;
                                string mnemo = gp.dicoParamMnemoByAttValue[attribute];
                                if (Iops3interpreter.ParameterMnemos.Contains(mnemo))
                                {
                                    possibleValues = Iops3interpreter.GetParameterPossibleValues(mnemo);
                                }
                            }
                        }
                    }
                }
            }
            return possibleValues;
        }

        /// <summary>
        /// Pairs each mnemonic in DriveSignatureParam with a parameter of the same name plus the
        /// "_Sign" suffix in the DriveSignature configuration, reading the Value attribute of both;
        /// nothing runs when that configuration is absent.
        /// </summary>
        public void UpdateSignValue()
        {
            IConfiguration driveSignatureConfiguration = deviceModel.GetConfiguration("DriveSignature");

            if (driveSignatureConfiguration != null)
            {
                foreach (string mnemo in DriveSignatureParam)
                {
                    IExtendedAttribute attRAM = ramConfiguration.GetParameter(mnemo).GetAttribute(AttributeValue);
                    IExtendedAttribute attSig = driveSignatureConfiguration.GetParameter(mnemo + "_Sign").GetAttribute(AttributeValue);
                }
            }
        }

        /// <summary>
        /// Gives the interpreter's raw numbers as invariant-culture strings for the four Displayed*
        /// attribute ids (current, minimum, maximum and default). Any other id yields null while
        /// the interpreter has info on the parameter.
        /// </summary>
        public string GetRawValueOfAttribute(ICustomParameter deviceParameter, string attributeId)
        {
            string value = null;
            if (deviceParameter != null && ((IElement)deviceParameter).Parent is IConfiguration)
            {
                string configId = deviceParameter.Parent.Id;
                if (dicoGpByConfId.ContainsKey(configId))
                {
                    struct_GP gp = dicoGpByConfId[configId];
                    if (gp != null)
                    {
                        DtmParameter infoParam = gp.ps3Interpreter.GetParameterInfo(((IElement)deviceParameter).Id);
                        if (infoParam != null)
                        {
                            if (attributeId == "DisplayedValue")
                            {
                                value = infoParam.CurrentValue.ToString(CultureInfo.InvariantCulture);
                            }
                            else if (attributeId == "DisplayedMinValue")
                            {
                                value = infoParam.MinimumValue.ToString(CultureInfo.InvariantCulture);
                            }
                            else if (attributeId == "DisplayedMaxValue")
                            {
                                value = infoParam.MaximumValue.ToString(CultureInfo.InvariantCulture);
                            }
                            else if (attributeId == "DisplayedFactoryValue")
                            {
                                value = infoParam.DefaultValue.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            // When the interpreter has no info on this parameter id, the attribute
                            // stored on the model is returned for any attribute id.
                            return deviceParameter.GetAttributeValue(attributeId);
                        }
                    }
                }
            }
            // Null here also covers a parameter with no configuration parent or a configuration
            // without a struct_GP entry.
            return value;
        }

        /// <summary>
        /// Builds the text shown while a parameter is edited. Displayed* ids come straight from the
        /// interpreter, while Value and Conf0Value are converted from the stored raw number into
        /// displayed form.
        /// </summary>
        public string GetEditModeValueOfAttribute(ICustomParameter deviceParameter, string attributeId)
        {
            string value = null;
            if (deviceParameter != null)
            {
                DeviceParameter deviceParam = deviceParameter as DeviceParameter;
                if (deviceParam != null)
                {
                    string configId = deviceParameter.Parent.Id;
                    // A parameter with linked attributes that belongs to the visibility
                    // configuration is resolved through the RAM configuration's interpreter
                    // instead of its own; the id comparison ignores case.
                    if (deviceParam.HasLinkedAttributes() && string.Equals(deviceParam.Parent.Id, _visibilityConfigurationId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        configId = _ramConfigurationId;
                    }

                    string mnemo = GetParameterId(deviceParam);
                    if (dicoGpByConfId.ContainsKey(configId))
                    {
                        struct_GP gp = dicoGpByConfId[configId];
                        if (gp != null)
                        {
                            IOpalInterpreter Iops3interpreter = gp.ps3Interpreter;
                            if (Iops3interpreter.ParameterMnemos.Contains(mnemo))
                            {
                                if (attributeId == "DisplayedValue")
                                {
                                    value = gp.ps3Interpreter.GetParameterDisplayedCurrentValue(mnemo);
                                }
                                else if (attributeId == "DisplayedConf0Value")
                                {
                                    value = gp.ps3Interpreter.GetParameterDisplayedCurrentValue(mnemo);
                                }
                                else if (attributeId == "DisplayedMinValue")
                                {
                                    value = gp.ps3Interpreter.GetParameterDisplayedMinValue(mnemo);
                                }
                                else if (attributeId == "DisplayedMaxValue")
                                {
                                    value = gp.ps3Interpreter.GetParameterDisplayedMaxValue(mnemo);
                                }
                                else if (attributeId == "DisplayedFactoryValue")
                                {
                                    value = gp.ps3Interpreter.GetParameterDisplayedDefaultValue(mnemo);
                                }
                                else if (attributeId == AttributeValue)
                                {
                                    IExtendedAttribute att = deviceParameter.GetAttribute(attributeId);
                                    // Pure enumerable attributes already carry their own label, so
                                    // their displayed value is used. Mixed attributes and numeric
                                    // ones go through the interpreter below.
                                    if (att != null && !(att is AbstractMixedAttribute) && att is IEnumerableAttribute)
                                    {
                                        value = ((IAttribute)att).AsDisplayedValue();
                                    }
                                    else
                                    {
                                        long realValue = 0;
                                        if (att != null)
                                        {
                                            value = ((IAttribute)att).AsObject().ToString();
                                        }

                                        // If the raw text is missing or not an integer, TryParse
                                        // leaves realValue at 0 and the interpreter formats 0; for
                                        // example a stored "250" becomes 250 before conversion.
                                        long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out realValue);
                                        value = Iops3interpreter.TransformRealValueToDisplayedValue(mnemo, realValue);
                                    }
                                }
                                else if (attributeId == "Conf0Value")
                                {
                                    IExtendedAttribute att = deviceParameter.GetAttribute(attributeId);
                                    if (att != null && !(att is AbstractMixedAttribute) && att is IEnumerableAttribute)
                                    {
                                        value = ((IAttribute)att).AsDisplayedValue();
                                    }
                                    else
                                    {
                                        long realValue = 0;
                                        if (att != null)
                                        {
                                            value = ((IAttribute)att).AsObject().ToString();
                                        }

                                        long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out realValue);
                                        value = Iops3interpreter.TransformRealValueToDisplayedValue(mnemo, realValue);
                                    }
                                }
                            }
                            else
                            {
                                // Parameters the interpreter does not know fall back to the
                                // attribute's own string form.
                                value = deviceParameter.GetAttribute(attributeId).AsString();
                            }
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Converts displayed text to the device's raw integer for a parameter in a known
        /// configuration and returns it as text. A null long? formats as an empty string, so an
        /// unresolved parameter yields "" rather than null.
        /// </summary>
        public string TransformDisplayedValueToRealValue(ICustomParameter deviceParameter, string attributeId, string displayedValue)
        {
            long? value = null;
            if (deviceParameter != null && deviceParameter.Parent is IConfiguration)
            {
                string configId = deviceParameter.Parent.Id;
                if (dicoGpByConfId.ContainsKey(configId))
                {
                    struct_GP gp = dicoGpByConfId[configId];
                    if (gp != null)
                    {
                        IDtmInterpreter Iops3interpreter = gp.ps3Interpreter;
                        if (Iops3interpreter.ParameterMnemos.Contains(deviceParameter.Id))
                        {
                            if (Iops3interpreter.GetParameterInfo(deviceParameter.Id) != null)
                            {
                                // Conversion is attempted only when the interpreter also holds
                                // parameter info for this id; otherwise value stays null.
                                value = Iops3interpreter.TransformDisplayedValueToRealValue(deviceParameter.Id, displayedValue);
                            }
                        }
                        else
                        {
                            // Mnemonics unknown to the interpreter return the stored attribute
                            // text, ignoring displayedValue.
                            return ((IParameter)deviceParameter).GetAttribute(attributeId).AsString();
                        }
                    }
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Expresses the current value as a percentage of the interpreter's minimum-to-maximum
        /// span, rounded to two decimals and formatted invariantly. The result is null when the
        /// parameter or interpreter info is missing, the raw value is not an integer, or the span
        /// is zero.
        /// </summary>
        public string GetPercentageModeValueOfAttribute(ICustomParameter customParameter, string attributeId)
        {
            string value = null;
            DeviceParameter deviceParam = customParameter as DeviceParameter;
            if (deviceParam != null && deviceParam.Parent is IConfiguration)
            {
                string configId = deviceParam.Parent.Id;
                if (dicoGpByConfId.ContainsKey(configId))
                {
                    struct_GP gp = dicoGpByConfId[configId];
                    if (gp != null)
                    {
                        DtmParameter infoParam = gp.ps3Interpreter.GetParameterInfo(deviceParam.Id);
                        if (infoParam != null)
                        {
                            long minimumValue = infoParam.MinimumValue;
                            long maximumValue = infoParam.MaximumValue;
                            string displayedValue = deviceParam.DisplayedValue;
                            // The unit label is stripped so that text such as "50 Hz" can be
                            // parsed as a number; any spacing left around it is not trimmed here.
                            if (!string.IsNullOrEmpty(deviceParam.UnitLabel))
                            {
                                displayedValue = displayedValue.Replace(deviceParam.UnitLabel, string.Empty);
                            }

                            if (long.TryParse(this.TransformDisplayedValueToRealValue(deviceParam, attributeId, displayedValue), out long realValue))
                            {
                                // For FRH and RFR the scale is taken from zero to the magnitude of
                                // the maximum. For example, a maximum of -500 and a value of -250
                                // become 500 and 250, giving 50.
                                if (deviceParam.Id.Equals("FRH") || deviceParam.Id.Equals("RFR"))
                                {
                                    minimumValue = 0;
                                    if (Math.Sign(maximumValue) == -1)
                                    {
                                        maximumValue = -1 * maximumValue;
                                    }

                                    if (Math.Sign(realValue) == -1)
                                    {
                                        realValue = -1 * realValue;
                                    }
                                }

                                // Example: minimum 100, maximum 500, value 200 gives
                                // (200-100)*100/400 = 25.
                                long valueBase = maximumValue - minimumValue;
                                long realValueBase = realValue - minimumValue;
                                // A zero span, as when minimum equals maximum, would divide by
                                // zero, so no percentage is produced.
                                if (valueBase != 0)
                                {
                                    double percentage = (double)(realValueBase * 100) / valueBase;
                                    percentage = Math.Round(percentage, 2);
                                    value = percentage.ToString(CultureInfo.InvariantCulture);
                                }
                            }
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Keeps gatingOffActivated equal to "motor running or current injection active", read from
        /// the two status attributes; it does nothing before systemDevice is set.
        /// </summary>
        public virtual void UpdateReadOnlyPropertyOfParameters()
        {
            if (systemDevice != null)
            {
                bool currentMotorRunStatus = motorRunStatusAttribute.AsBoolean();
                bool currentCurrentInjectionStatus = currentInjectionStatusAttribute.AsBoolean();

                if (gatingOffActivated != (currentMotorRunStatus || currentCurrentInjectionStatus))
                {
                    gatingOffActivated = (currentMotorRunStatus || currentCurrentInjectionStatus);
                }
            }
        }

        /// <summary>
        /// Copies the short label of the unit parameter that the interpreter names for this
        /// mnemonic into the parameter's UnitLabel. The label is left unchanged when the unit id is
        /// not in dicoUnitParameterById or the unit parameter has no short label.
        /// </summary>
        protected virtual void UpdateParameterUnit(object sender, string sMnemo, IParameter parameter, IOpalInterpreter ps3Interpreter)
        {
            DeviceParameter deviceParam = parameter as DeviceParameter;
            if (deviceParam != null)
            {
                string unitId = ps3Interpreter.GetParameterUnitId(sMnemo);
                if (dicoUnitParameterById != null && dicoUnitParameterById.ContainsKey(unitId))
                {
                    IParameter unitParam = dicoUnitParameterById[unitId];
                    if (unitParam != null)
                    {
                        IExtendedAttribute attribute = unitParam.GetAttribute(AttributeShortlabel);
                        if (attribute != null)
                        {
                            deviceParam.UnitLabel = attribute.AsString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the identification attribute named by code as a ushort, or 0 when the attribute
        /// is missing or its text is not a number between 0 and 65535.
        /// </summary>
        public ushort GetIdentificationParameter(string code)
        {
            ushort codeId = 0;
            IAttribute attribute = driveIdentParam.GetAttribute(code);
            if (attribute != null)
            {
                ushort.TryParse(attribute.AsString(), out codeId);
            }

            return codeId;
        }

        /// <summary>
        /// Re-enables consistency on every interpreter, refreshes their parameters and switches
        /// range checking back on. isEnableConsistencyInProgress is set for the whole run so that
        /// other code can tell this refresh is in progress.
        /// </summary>
        public bool EnableConsistency()
        {
            isEnableConsistencyInProgress = true;
            foreach (struct_GP gp in dicoGpByConfId.Values)
            {
                // Consistency is enabled only on interpreters where disabling first succeeded, so
                // each one is re-armed from a disabled state.
                if (gp.ps3Interpreter.DisableConsistency())
                {
                    // The enable call, the parameter refresh and the range changes run under
                    // LockAccess, the same lock DisableConsistency uses, so the two cannot
                    // interleave on an interpreter.
                    lock (LockAccess)
                    {

                        if (gp.ps3Interpreter.EnableConsistency())
                        {
                            List<string> mnemoList = new List<string>(gp.ps3Interpreter.GetParametersMnemo());
                            bConsistencyEnabled = true;
                            // Matches any mnemonic containing "P" followed by a digit 0 or 1 and
                            // two more digits; for example "P105" matches and "P205" does not.
                            // These and UIPW and CTVU are left out of the refresh that follows.
                            Regex regex = new Regex(@"[P][0-1][0-9][0-9]");
                            List<string> temp = new List<string>();
                            foreach (string mnemo in mnemoList)
                            {
                                if (regex.IsMatch(mnemo))
                                {
                                    temp.Add(mnemo);
                                }
                            }

                            temp.Add("UIPW");
                            temp.Add("CTVU");

                            // Walking backwards keeps the remaining indexes valid while items are
                            // removed.
                            for (int i = mnemoList.Count - 1; i >= 0; i--)
                            {
                                if (temp.Contains(mnemoList[i]))
                                {
                                    mnemoList.RemoveAt(i);
                                }
                            }

                            // Only the filtered mnemonics are pushed from the interpreter into the
                            // model.
                            UpdateParameters(this, mnemoList, gp);

                            foreach (var param in gp.dicoParamByMnemo)
                            {
                                // Range checking is turned back on for parameters that are not
                                // monitored, and also for monitored ones listed in
                                // MonitoredSettingsParamList. Other monitored parameters keep
                                // checking off.
                                if (!monitoredParameters.Contains(param.Key) ||
                                    MonitoredSettingsParamList.Contains(param.Key))
                                {
                                    IAttribute attribute = param.Value.GetAttribute(AttributeValue);
                                    if (attribute != null && attribute.Range != null)
                                    {
                                        attribute.Range.CheckRangeEnabled = true;
                                        if (attribute is AbstractMixedAttribute)
                                        {
                                            ((AbstractMixedAttribute)attribute).NumericAttributeCheckRangeChecked = true;
                                        }
                                    }
                                }
                            }

                            // The visibility handler is refreshed with the port's visibility mode,
                            // if both exist, once consistency is back.
                            IAttribute att = systExtraPMPort.GetAttribute(ParameterVisibilityModeAtbPath);
                            if (att != null)
                            {
                                bool visibilityMode = att.AsBoolean();
                                if (_baseHandlerManager.DtmParameterVisibilityHandler != null)
                                {
                                    _baseHandlerManager.DtmParameterVisibilityHandler.RefreshParameterVisibilityState(visibilityMode);
                                }
                            }
                        }
                    }
                }
            }

            // Finishing this method also ends any parameter initialisation flagged in progress.
            if (bParameterInitialisationInProgress)
            {
                bParameterInitialisationInProgress = false;
            }

            isEnableConsistencyInProgress = false;
            // bConsistencyEnabled is only ever set to true here, so when no interpreter enables it
            // the earlier value is returned.
            return bConsistencyEnabled;
        }

        /// <summary>
        /// Disables consistency on each interpreter and switches off range checking on every
        /// parameter's Value attribute. It returns true only if every interpreter that still had
        /// consistency on accepted the disable.
        /// </summary>
        public bool DisableConsistency()
        {
            bool res = true;
            foreach (struct_GP gp in dicoGpByConfId.Values)
            {
                lock (LockAccess)
                {
                    if (!gp.ps3Interpreter.ConsistencyDisabled)
                    {
                        // Interpreters already disabled are skipped and leave res unchanged, so a
                        // second call still returns true.
                        res &= gp.ps3Interpreter.DisableConsistency();
                    }
                }

                // Range checks are cleared for all parameters of the entry, even when its
                // interpreter refused to disable.
                foreach (var param in gp.dicoParamByMnemo)
                {
                    IAttribute attribute = param.Value.GetAttribute(AttributeValue);
                    if (attribute != null && attribute.Range != null)
                    {
                        attribute.Range.CheckRangeEnabled = false;
                        if (attribute is AbstractMixedAttribute)
                        {
                            ((AbstractMixedAttribute)attribute).NumericAttributeCheckRangeChecked = false;
                        }
                    }
                }
            }

            // Any failed disable leaves the flag marking consistency as still enabled.
            bConsistencyEnabled = !res;
            return res;
        }

        /// <summary>
        /// Treats an attribute as mutable only when the same-named parameter in the RAM
        /// configuration has a MutableValue attribute equal to GatingOff; every other case,
        /// including no device model, yields false.
        /// </summary>
        public bool IsMutableParameter(IAttribute attribute)
        {
            bool isMutable = false;
            if (attribute != null && attribute.Parent.Id != null)
            {
                if (deviceModel != null)
                {
                    IParameter param = deviceModel.GetConfiguration(_ramConfigurationId).GetParameter(attribute.Parent.Id);
                    if (param != null)
                    {
                        IExtendedAttribute mutableAttribute = param.GetAttribute("MutableValue");
                        if (mutableAttribute != null && mutableAttribute.AsString().Equals(GatingOff))
                        {
                            isMutable = true;
                        }
                    }
                }
            }

            return isMutable;
        }

        /// <summary>
        /// Rebuilds the device name from the eight RAM parameters PAN0 to PAN7 and writes it to the
        /// device-name attribute of systExtraPMPort. Nothing happens when the kernel reports a
        /// control interface.
        /// </summary>
        public void UpdateDeviceNameToEnvModel()
        {
            if (kernel != null)
            {
                if (kernel.IsControlInterface == true)
                {
                    return;
                }
            }
            ushort[] uintArray = new ushort[8];

            for (int i = 0; i < 8; i++)
            {
                if (ramConfiguration != null)
                {
                    IAttribute attributeGet = ramConfiguration.GetParameter("PAN" + i).GetAttribute(AttributeValue);
                    if (attributeGet != null)
                    {
                        // The stored object must be a boxed ushort for this unboxing cast to
                        // succeed. Slots whose attribute is missing stay 0 and add no characters.
                        uintArray[i] = (ushort)attributeGet.AsObject();
                    }
                }
            }

            string deviceName = GetUintToString(uintArray);
            if (systExtraPMPort != null)
            {
                IAttribute attribute = systExtraPMPort.GetAttribute(DeviceNameAttributePath);
                if (attribute != null)
                {
                    attribute.ChangeFrom(this, deviceName, true);
                }
            }
        }

        /// <summary>
        /// Turns each 16-bit word into up to two ASCII characters, writing the high byte first and
        /// dropping zero bytes. On a little-endian machine 0x4142 gives bytes [0x42, 0x41] and
        /// yields "AB"; 0x4100 yields just "A".
        /// </summary>
        private string GetUintToString(ushort[] nameArray)
        {
            List<byte> listChars = new List<byte>();

            for (int i = 0; i < nameArray.Length; i++)
            {
                byte[] bytesDeviceNameChar = BitConverter.GetBytes((short)nameArray[i]);

                if (bytesDeviceNameChar != null)
                {
                    // Index 1 holds the high byte only when BitConverter uses little-endian order,
                    // which the character order here depends on.
                    if (bytesDeviceNameChar[1] != 0)
                    {
                        listChars.Add(bytesDeviceNameChar[1]);
                    }

                    if (bytesDeviceNameChar[0] != 0)
                    {
                        listChars.Add(bytesDeviceNameChar[0]);
                    }
                }
            }

            return Encoding.ASCII.GetString(listChars.ToArray());
        }

        /// <summary>
        /// Blanks the device-name attribute on systExtraPMPort; unlike UpdateDeviceNameToEnvModel,
        /// it does not check for a control interface.
        /// </summary>
        public void ResetDeviceNameEnvironmentParameter()
        {
            if (systExtraPMPort != null)
            {
                IAttribute attribute = systExtraPMPort.GetAttribute(DeviceNameAttributePath);
                if (attribute != null)
                {
                    attribute.ChangeFrom(this, string.Empty);
                }
            }
        }

        /// <summary>
        /// Empties the MYMENU_GROUP group of the device model when it exists.
        /// </summary>
        public void ClearMyMenuGroup()
        {
            if (deviceModel != null)
            {
                IGroup myMenuGroup = deviceModel.GetGroup(MYMENU_GROUP);
                if (myMenuGroup != null)
                {
                    myMenuGroup.Clear();
                }
            }
        }

        /// <summary>
        /// Resets parameter protection: PCD in the RAM configuration is set to 0, and every hidden
        /// parameter of the ProtectableParameterList group is made visible again.
        /// </summary>
        public void ClearVisibilityList()
        {
            string groupName = "ProtectableParameterList";

            if (deviceModel != null)
            {
                IGroup visibilityGroup = deviceModel.GetGroup(groupName);
                if (ramConfiguration != null)
                {
                    IParameter param = ramConfiguration.GetParameter("PCD");
                    if (param != null)
                    {
                        IExtendedAttribute attribute = param.GetAttribute(AttributeValue);
                        if (attribute != null)
                        {
                            attribute.ChangeFrom(this, 0, true);
                        }
                    }
                }

                if (visibilityGroup != null)
                {
                    IList<IParameter> bookmarks = visibilityGroup.GetParameters();
                    if (bookmarks != null)
                    {
                        foreach (IParameter bookmark in bookmarks)
                        {
                            // Only parameters that are currently hidden are written, so visible
                            // ones raise no change.
                            if (bookmark.GetAttribute("Hidden") != null && bookmark.GetAttribute("Hidden").AsBoolean())
                            {
                                bookmark.GetAttribute("Hidden").ChangeFrom(this, "false", true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes tabs and functions for spare-part management only when the
        /// ServiceSparepartManagement service is present.
        /// </summary>
        public void UpdateServiceSparepartManagementStatus()
        {
            if (ServiceSparepartManagement != null)
            {
                UpdateTabsAndFunctionsForSparepartManagement();
            }
        }
        /// <summary>
        /// Reports whether the factory attribute's displayed text differs from the given displayed
        /// value; a null attribute or an empty value counts as not different.
        /// </summary>
        private bool IsDifferentFromFactoryValue(IAttribute attribute, string value)
        {
            bool res = false;

            if(attribute != null && !string.IsNullOrEmpty(value))
            {
                res = (attribute.AsDisplayedValue() != value);
            }

            return res;
        }

        /// <summary>
        /// Updates three modification flags on the Value attribute of an Ethernet parameter. The
        /// first says the value differs from the factory value, the second mirrors the attribute's
        /// Modified state, and the third is the OR of the two.
        /// </summary>
        public void UpdateEthernetParameterValueProperty(IParameter parameter)
        {
            IAttribute attribModfs = null;
            IAttribute attribModcv = null;
            IAttribute attribModex = null;
            bool isDifferentFromFactoryValue = false;

            IAttribute attributeValue = parameter?.GetAttribute(AttributeValue);
            if (attributeValue != null)
            {
                string value = attributeValue.AsDisplayedValue();

                IExtendedAttribute attribute = attributeValue as IExtendedAttribute;

                if (attribute != null)
                {
                    attribModfs = attribute.GetProperty(PropertyModifiedfs);
                    attribModcv = attribute.GetProperty(PropertyModifiedcv);
                    attribModex = attribute.GetProperty(PropertyModifiedex);
                }

                // factory value changed
                if (parameter != null)
                {
                    IAttribute attributeFactoryvalue = parameter.GetAttribute(AttributeFactoryvalue);
                    if (attributeFactoryvalue != null)
                    {
                        // Both sides are compared as displayed text, so a factory "10" and a
                        // current "10.0" count as different.
                        isDifferentFromFactoryValue = this.IsDifferentFromFactoryValue(attributeFactoryvalue, value);
                    }
                }

                if (attribModfs != null)
                {
                    attribModfs.ChangeFrom(this, isDifferentFromFactoryValue, true);
                }
                if (attribModcv != null)
                {
                    attribModcv.ChangeFrom(this, attributeValue.Modified, true);
                }
                if (attribModex != null)
                {
                    // The combined flag is set whenever either condition holds; for example,
                    // unmodified but off-factory gives true.
                    attribModex.ChangeFrom(this, attributeValue.Modified | isDifferentFromFactoryValue, true);
                }
            }
        }

        /// <summary>
        /// Pushes every mnemonic of the active struct_GP through UpdateParameter, refreshing the
        /// whole model from that interpreter.
        /// </summary>
        public void UpdateAllParameters()
        {
            foreach (string mnemo in this.ActiveGP.dicoParamByMnemo.Keys)
            {
                UpdateParameter(this, mnemo, this.ActiveGP);
            }
        }

        /// <summary>
        /// Saves the current settings as OEM defaults. The current Value and the CusConf1 to
        /// CusConf3 values are paired with OemConf0 to OemConf3 in the DriveSignature, RAM,
        /// personalize and HMI presence-token menu configurations. The factory-value attributes and
        /// the Modbus IO profile defaults are then refreshed.
        /// </summary>
        public void CustomizeOemFactorySettings()
        {
            Dictionary<string, string> defaultValToCustomize = new Dictionary<string, string>();
            defaultValToCustomize.Add(AttributeValue, "OemConf0Value");
            defaultValToCustomize.Add("CusConf1Value", "OemConf1Value");
            defaultValToCustomize.Add("CusConf2Value", "OemConf2Value");
            defaultValToCustomize.Add("CusConf3Value", "OemConf3Value");

            foreach (KeyValuePair<string, string> entry in defaultValToCustomize)
            {

                if (driveSignatureConfiguration != null)
                {
                    // The copier is reset before each run so that it handles only the current
                    // attribute pair; the DriveSignature and HMI configurations are skipped when
                    // absent.
                    modelCopier.Reset();
                    modelCopier.AddAttributeToCopy(entry.Key, entry.Value);
                    modelCopier.CopyConfiguration(driveSignatureConfiguration, driveSignatureConfiguration, true);
                }

                modelCopier.Reset();
                modelCopier.AddAttributeToCopy(entry.Key, entry.Value);
                modelCopier.CopyConfiguration(ramConfiguration, ramConfiguration, true);

                modelCopier.Reset();
                modelCopier.AddAttributeToCopy(entry.Key, entry.Value);
                modelCopier.CopyConfiguration(personalizeConfiguration, personalizeConfiguration, true);

                if (hmiPresenceTokenMenuConfiguration != null)
                {
                    modelCopier.Reset();
                    modelCopier.AddAttributeToCopy(entry.Key, entry.Value);
                    modelCopier.CopyConfiguration(hmiPresenceTokenMenuConfiguration, hmiPresenceTokenMenuConfiguration, true);
                }
            }

            // The BrhParam parameter gets its own OEM handling; every other mnemonic has its
            // factory-value attribute refreshed from the interpreter.
            foreach (string mnemonic in this.ActiveGP.dicoParamByMnemo.Keys)
            {
                if (mnemonic == BrhParam)
                {
                    BrhParametersOemSettings(this.ActiveGP.dicoParamByMnemo[mnemonic]);
                }
                else
                {
                    this.UpdateParameterFactoryValueAttribute(this, mnemonic, this.ActiveGP.dicoParamByMnemo[mnemonic], this.ActiveGP.ps3Interpreter);
                }
            }

            // The two IO-scanning profile parameters are not in the active struct_GP, so their OEM
            // default is set separately.
            CustomizeOemFactorySettingsForModbusIoProfileParam("ModbusTCPIOAdvanceProfile");
            CustomizeOemFactorySettingsForModbusIoProfileParam("ModbusTCPIOProfile");
        }

        // Update the OemConf0Value : default value when modbus model is selected in digilink
        public bool CustomizeOemFactorySettingsForModbusIoProfileParam(string parameter)
        {
            // Returns true only when the IO-scanning configuration and the named parameter exist,
            // its current Value is non-empty and SetAttributeValue accepts it as OemConf0Value.
            bool isValueSet = false;
            IConfiguration configuration = null;
            configuration = this.deviceModel.GetConfiguration("IOScanningConfiguration");
            if (configuration != null)
            {
                // This explicit cast needs the parameter to be a BaseDeviceParameter; any other
                // parameter type throws here.
                IParameter ModbusTCPIOProfileParam = (BaseDeviceParameter)configuration.GetParameter(parameter);
                if (ModbusTCPIOProfileParam != null)
                {
                    string defaultModel = configuration.GetParameter(parameter).GetAttribute(AttributeValue).AsString();
                    if (!string.IsNullOrEmpty(defaultModel))
                    {
                        isValueSet = ModbusTCPIOProfileParam.SetAttributeValue("OemConf0Value", defaultModel, true);
                    }
                }
            }

            return isValueSet;
        }

        /// <summary>
        /// Refreshes every factory-value attribute of the active struct_GP while isZallanexFactory
        /// is true, so the update code can apply that variant. The flag is cleared afterwards, but
        /// it stays set if an update throws.
        /// </summary>
        public void CustomizeZallanexFactorySettings()
        {
            isZallanexFactory = true;
            foreach (string mnemonic in this.ActiveGP.dicoParamByMnemo.Keys)
            {
                this.UpdateParameterFactoryValueAttribute(this, mnemonic, this.ActiveGP.dicoParamByMnemo[mnemonic], this.ActiveGP.ps3Interpreter);
            }
            isZallanexFactory = false;
        }

        /// <summary>
        /// Restores OEM defaults. The RAM configuration copies with the attribute pair reversed
        /// from CustomizeOemFactorySettings, and the two Modbus IO profiles take their
        /// OemConf0Value back as their Value.
        /// </summary>
        public void ExecuteOemFactorySettings()
        {
            modelCopier.Reset();
            modelCopier.AddAttributeToCopy("OemConf0Value", AttributeValue);
            modelCopier.CopyConfiguration(ramConfiguration, ramConfiguration, true);

            ExecuteOemFactorySettingsForModbusIoProfileParam("ModbusTCPIOAdvanceProfile");
            ExecuteOemFactorySettingsForModbusIoProfileParam("ModbusTCPIOProfile");

        }

        /// <summary>
        /// Writes the parameter's OemConf0Value into its Value attribute. Nothing changes when the
        /// configuration or the parameter is missing, or when the saved default is empty.
        /// </summary>
        private void ExecuteOemFactorySettingsForModbusIoProfileParam(string parameter)
        {
            IConfiguration configuration = null;
            configuration = this.deviceModel.GetConfiguration("IOScanningConfiguration");
            if (configuration != null)
            {
                IAttribute defaultAttribute = configuration.GetParameter(parameter)?.GetAttribute(AttributeValue);
                if (defaultAttribute != null)
                {
                    string defaultValue = configuration.GetParameter(parameter).GetAttributeValue("OemConf0Value");
                    if (!string.IsNullOrEmpty(defaultValue))
                    {
                        defaultAttribute.ChangeFromString(this, defaultValue.ToString(), true);
                    }
                }
            }
        }
    }
}
