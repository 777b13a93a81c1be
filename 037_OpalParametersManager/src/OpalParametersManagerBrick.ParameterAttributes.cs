/*
 * Refreshes the display strings, ranges and modified flags of device parameters from the
 * interpreter stored for their configuration. UpdateMixedParameterAttributes and
 * UpdateRegisterParameterAttribute look up a parameter by mnemonic in a struct_GP, always refresh
 * its unit, and then run the min, max, range, factory and value updates. For a monitored parameter
 * they run these only when it is also in the monitoring handler's IO group list. A value change
 * leads to UpdateParameterValueProperty, which compares the current value with the interpreter
 * default or with OemConf0Value to set the modifiedcv, modifiedfs and modifiedex properties. The
 * seven BrhParam0..BrhParam6 parameters take their factory values from the bits of a single
 * integer, and their modified flags come from comparing each value with its displayed factory
 * value. Range strings use a "+[min;max]" numeric form and a "+{a§b}" enumerated form, built from
 * the interpreter's numeric limits and possible-value keys.
 */
using CommonDtmComponent.CommonDtmParameterManager;
using CommonDtmInterfaces.CommonInterfaces;
using CommonParameterTemplates;
using KernelInterfaces;
using KernelInterfaces.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Mixed;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OpalParametersManager
{
    public partial class OpalParametersManagerBrick : CommonDtmComponent.CommonDtmParameterManager.DtmParameterManagerBrickV2, ArchitectureLayer.Services.IAsynchronousServiceLauncher
    {
        /// <summary>
        /// Does nothing when the mnemonic is not in gp.dicoParamByMnemo. The unit is refreshed
        /// first so later steps append the current UnitLabel. Factory values are set before the
        /// value update because UpdateParameterValueProperty, reached from the value update, reads
        /// DisplayedFactoryValue for boolean attributes.
        /// </summary>
        protected virtual void UpdateMixedParameterAttributes(object sender, string sMnemo, struct_GP gp)
        {
            if (gp.dicoParamByMnemo.ContainsKey(sMnemo))
            {
                IParameter parameter = gp.dicoParamByMnemo[sMnemo];
                UpdateParameterUnit(sender, sMnemo, parameter, gp.ps3Interpreter);
                // Parameters that are not monitored always get the full refresh. A monitored
                // parameter gets the same sequence only if the monitoring handler lists it as an
                // IO group parameter; otherwise only its unit is refreshed.
                if (!this.monitoredParameters.Contains(sMnemo))
                {
                    UpdateSimpleParameterMinValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
                    UpdateSimpleParameterMaxValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
                    UpdateMixedParameterAttributeRange(sender, sMnemo, parameter, gp.ps3Interpreter);
                    UpdateParameterFactoryValueAttributes(sender, sMnemo, parameter, gp.ps3Interpreter);
                    UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
                }
                else
                {
                    if (_baseHandlerManager.DtmMonitoringParameterHandlerV2.ListOfIOGroupParameters.Contains(sMnemo))
                    {
                        UpdateSimpleParameterMinValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
                        UpdateSimpleParameterMaxValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
                        UpdateMixedParameterAttributeRange(sender, sMnemo, parameter, gp.ps3Interpreter);
                        UpdateParameterFactoryValueAttributes(sender, sMnemo, parameter, gp.ps3Interpreter);
                        UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
                    }
                }
            }
        }

        /// <summary>
        /// Same gating as UpdateMixedParameterAttributes, but only the unit, factory values and
        /// current value are refreshed. No min, max or range strings are built for these
        /// parameters.
        /// </summary>
        protected virtual void UpdateRegisterParameterAttribute(object sender, string sMnemo, struct_GP gp)
        {
            if (gp.dicoParamByMnemo.ContainsKey(sMnemo))
            {
                IParameter parameter = gp.dicoParamByMnemo[sMnemo];
                UpdateParameterUnit(sender, sMnemo, parameter, gp.ps3Interpreter);
                if (!this.monitoredParameters.Contains(sMnemo))
                {
                    UpdateParameterFactoryValueAttributes(sender, sMnemo, parameter, gp.ps3Interpreter);
                    UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
                }
                else
                {
                    if (_baseHandlerManager.DtmMonitoringParameterHandlerV2.ListOfIOGroupParameters.Contains(sMnemo))
                    {
                        UpdateParameterFactoryValueAttributes(sender, sMnemo, parameter, gp.ps3Interpreter);
                        UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the interpreter's current value into the Value attribute. Modified flags and the
        /// displayed text are refreshed only when ChangeFrom returns true, so an unchanged value
        /// causes no display work.
        /// </summary>
        protected virtual void UpdateParameterValueAttribute(object sender, string sMnemo, IParameter parameter, OpalInterpreter.IOpalInterpreter ps3Interpreter)
        {
            IExtendedAttribute Value = parameter.GetAttribute(AttributeValue) as IExtendedAttribute;
            if (Value != null)
            {
                // VGP, CNFS and RPF are not read from the interpreter. RPF gets its display text
                // from its own attribute in the else branch, while VGP and CNFS are left
                // untouched.
                if (sMnemo != "VGP" && sMnemo != "CNFS" && sMnemo != "RPF")
                {
                    long currentValue = ps3Interpreter.GetParameterCurrentValue(sMnemo);

                    if (Value.ChangeFrom(sender, currentValue, true))
                    {
                        UpdateParameterValueProperty(parameter);

                        DeviceParameter deviceParam = parameter as DeviceParameter;
                        if (deviceParam != null)
                        {
                            string displayValue = ps3Interpreter.GetParameterDisplayedValue(sMnemo, currentValue);
                            // Enumerable attributes show their own display text. A mixed attribute
                            // whose text parses as a number, for example "12", is instead shown as
                            // the interpreter-formatted value plus unit, for example displayValue
                            // "1.2" and unit "s" give "1.2 s".
                            if (Value is IEnumerableAttribute)
                            {
                                string displayValueAttribute = Value.AsDisplayedValue();
                                if (Value is AbstractMixedAttribute && IsNumeric(displayValueAttribute, sMnemo))
                                {
                                    displayValueAttribute = string.Concat(displayValue, " ", deviceParam.UnitLabel);
                                }

                                deviceParam.DisplayedValue = displayValueAttribute;
                            }
                            else
                            {
                                // Non-enumerable attributes always show the interpreter's
                                // formatted value followed by a space and the unit label.
                                deviceParam.DisplayedValue = string.Concat(displayValue, " ", deviceParam.UnitLabel);
                            }
                        }
                    }
                }
                else
                {
                    if (sMnemo == "RPF")
                    {
                        DeviceParameter deviceParam = parameter as DeviceParameter;
                        if (deviceParam != null)
                        {
                            deviceParam.DisplayedValue = string.Concat(Value.AsDisplayedValue(), " ", deviceParam.UnitLabel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets three boolean properties on the Value attribute. modifiedcv tracks value.Modified,
        /// modifiedfs tracks whether the value differs from its reference (factory) value, and
        /// modifiedex is their OR. A missing parameter, Value attribute or property leaves the
        /// matching flag unchanged.
        /// </summary>
        public virtual void UpdateParameterValueProperty(IParameter parameter)
        {
            IAttribute modifiedfs = null;
            IAttribute modifiedcv = null;
            IAttribute modifiedex = null;
            IExtendedAttribute value = null;
            OpalInterpreter.IOpalInterpreter ps3Interpreter = null;
            if (parameter != null)
            {
                value = parameter.GetAttribute(AttributeValue);
                if (value != null)
                {
                    modifiedfs = value.GetProperty(PropertyModifiedfs);
                    modifiedcv = value.GetProperty(PropertyModifiedcv);
                    modifiedex = value.GetProperty(PropertyModifiedex);
                }
            }
            bool cvIsModified = false;
            bool exIsModified = false;
            // The cv flag is written only online and outside pretreatment mode. Otherwise
            // cvIsModified stays false for the modifiedex calculation below.
            if (modifiedcv != null && !this.isInPretreatmentsMode && kernel.DtmMode == DtmMode.Online)
            {
                cvIsModified = value.Modified;
                modifiedcv.ChangeFrom(this, cvIsModified, true);
            }
            if (modifiedfs != null)
            {
                long currentValue = 0;
                long defaultValue = 0;
                DeviceParameter deviceParam = parameter as DeviceParameter;
                if (deviceParam != null)
                {
                    if (value!= null)
                    {
                        // For booleans the current value comes from the attribute itself, and the
                        // default counts as 1 only when DisplayedFactoryValue equals BrhParamHigh.
                        if (value.GetType() == typeof(BooleanAttribute))
                        {
                            currentValue = value.AsBoolean() ? 1 : 0;
                            defaultValue = deviceParam.DisplayedFactoryValue.Equals(BrhParamHigh) ? 1 : 0;
                        }
                        else
                        {
                            // Other types take their current and default values from the
                            // interpreter of the parameter's own configuration. If the
                            // configuration or its entry in dicoGpByConfId is missing, both stay 0
                            // and compare as equal.
                            IConfiguration config = deviceParam.Parent as IConfiguration;
                            if (config != null)
                            {
                                string confId = config.Id;
                                if (this.dicoGpByConfId.ContainsKey(confId))
                                {
                                    OpalInterpreter.IOpalInterpreter opalInterpreter = this.dicoGpByConfId[confId].ps3Interpreter;
                                    if (opalInterpreter != null)
                                    {
                                        // This captured interpreter is the only one used for the
                                        // enum lookup further down. For boolean attributes it
                                        // stays null, so that lookup is skipped.
                                        ps3Interpreter = opalInterpreter;
                                        currentValue = opalInterpreter.GetParameterCurrentValue(deviceParam.Id);
                                        defaultValue = opalInterpreter.GetParameterDefaultValue(deviceParam.Id);
                                    }
                                }
                            }
                        }
                    }
                    // In CUS mode the reference is the interpreter default. For example, current 5
                    // and default 3 set modifiedfs to true.
                    if (cgtyAttribute?.AsString() == "CUS")
                    {
                        exIsModified = !(currentValue == defaultValue);
                        modifiedfs.ChangeFrom(this, exIsModified, true);
                    }
                    else
                    {
                        // Outside CUS mode the reference is the parameter's OemConf0Value string,
                        // read here before the BFR special case is checked.
                        string parameterValue = deviceParam.GetAttributeValue("OemConf0Value");
                        DeviceParameter parameterA = _baseHandlerManager.GetCurrentConfiguration().GetParameter("BFR") as DeviceParameter;
                        string BFRValue = string.Empty;
                        string OemValue = string.Empty;
                        if (parameterA != null)
                        {
                            BFRValue = parameterA.GetAttribute(AttributeValue).AsString();
                            OemValue = parameterA.OemConf0Value;
                        }
                        // NPR is compared with the interpreter default instead of OemConf0Value
                        // whenever BFR's current value differs from BFR's own OemConf0Value.
                        if (deviceParam.Id != null && deviceParam.Id == "NPR" && !BFRValue.Equals(OemValue))
                        {
                            exIsModified = !(currentValue == defaultValue);
                            modifiedfs.ChangeFrom(this, exIsModified, true);
                        }
                        else if (parameterValue != null)
                        {
                            string parameter_value = parameterValue;
                            long value_3 = 0;
                            // If parsing fails, value_3 is 0 (TryParse's out value), so a
                            // non-numeric reference compares as 0 unless the enum lookup below
                            // replaces it.
                            long.TryParse(parameter_value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value_3);
                            IExtendedAttribute attribute = parameter.GetAttribute(AttributeValue);
                            // For enumerable attributes the OemConf0Value string is treated as a
                            // possible-value key and replaced by its code. For example, key "LOW"
                            // mapped to 2 gives value_3 = 2. An unknown key keeps the parsed
                            // number.
                            if (attribute is IEnumerableAttribute)
                            {
                                if (ps3Interpreter != null)
                                {
                                    Dictionary<string, int> possibleValues = ps3Interpreter.GetParameterPossibleValues(parameter.Id);
                                    if (possibleValues != null)
                                    {
                                        foreach (KeyValuePair<string, int> possibleValue in possibleValues)
                                        {
                                            if (possibleValue.Key == parameter_value)
                                            {
                                                value_3 = possibleValue.Value;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (attribute.GetType() == typeof(BooleanAttribute))
                            {
                                // Booleans recompute both sides here: current from the attribute,
                                // and reference 1 or 0 depending on whether DisplayedFactoryValue
                                // equals BrhParamHigh.
                                currentValue = value.AsBoolean() ? 1 : 0;
                                value_3 = deviceParam.DisplayedFactoryValue.Equals(BrhParamHigh) ? 1 : 0;
                            }
                            exIsModified = !(currentValue == value_3);
                            modifiedfs.ChangeFrom(this, exIsModified, true);
                        }
                    }
                }
            }

            if (modifiedex != null)
            {
                // modifiedex is set when either the fs comparison or the cv flag is true. When a
                // branch above did not compute fs, only cv contributes.
                modifiedex.ChangeFrom(this, exIsModified | cvIsModified, true);
            }
        }

        /// <summary>
        /// Sets DisplayedFactoryValue. In CUS mode it comes from the interpreter's displayed
        /// default; in other modes it comes from the parameter's OemConf0Value, formatted according
        /// to the attribute type.
        /// </summary>
        protected virtual void UpdateParameterFactoryValueAttribute(object sender, string sMnemo, IParameter parameter, OpalInterpreter.IOpalInterpreter ps3Interpreter)
        {
            DeviceParameter deviceParam = parameter as DeviceParameter;
            if (deviceParam != null)
            {
                string defaultValue = ps3Interpreter.GetParameterDisplayedDefaultValue(sMnemo);
                uint numberOfDecimal = ps3Interpreter.GetParameterNumberOfDecimal(sMnemo);
                // The CUS branch handles enumerable, BrhParam and other non-boolean attributes.
                // Boolean attributes other than BrhParam get no factory display here.
                if (cgtyAttribute?.AsString() == "CUS")
                {
                    IExtendedAttribute value = parameter.GetAttribute(AttributeValue);
                    if (value != null)
                    {
                        if (value is IEnumerableAttribute)
                        {
                            IEnumerableAttribute valueEnumerable = value as IEnumerableAttribute;
                            int realValue;
                            decimal realValue2;
                            // A decimal default such as "2.5" fails int parsing. For a mixed
                            // attribute with decimals it is still accepted, so it falls through to
                            // the text display below unless the possible values contain the
                            // substituted code.
                            bool canBeTransform = int.TryParse(defaultValue, out realValue);
                            if (!canBeTransform && numberOfDecimal > 0 && value is AbstractMixedAttribute)
                            {
                                //necessary because if defined as an enum attribute, it has no range and must be defined as a mixed enum.
                                canBeTransform = decimal.TryParse(defaultValue, out realValue2);
                                realValue = 65535; //used to activate the check when the value does not belong to the range.
                            }
                            if (canBeTransform)
                            {
                                // The displayed factory value is the display text of the first
                                // possible-value key whose code equals realValue. For example,
                                // default "2" with {"ON":2} shows the display text for "ON".
                                Dictionary<string, int> possibleValues = ps3Interpreter.GetParameterPossibleValues(parameter.Id);
                                if (possibleValues != null && possibleValues.ContainsValue(realValue))
                                {
                                    foreach (KeyValuePair<string, int> possibleValue in possibleValues)
                                    {
                                        if (possibleValue.Value == realValue)
                                        {
                                            deviceParam.DisplayedFactoryValue = valueEnumerable.GetDisplayedValueFromCode(possibleValue.Key);
                                            break;
                                        }
                                    }
                                }
                                //if there is no matching value in the enum the value must be displayed 
                                else if (value != null && value is AbstractMixedAttribute)
                                {
                                    deviceParam.DisplayedFactoryValue = defaultValue + " "
                                        + deviceParam.UnitLabel;
                                }
                            }
                        }
                        else if (sMnemo == BrhParam)  // Handled to keep the spanner icon disappeared.
                        {
                            // Only when isZallanexFactory is set are the seven BrhParam factory
                            // values rebuilt from the default's bits. Convert.ToInt32 requires the
                            // displayed default to be an integer string.
                            if (isZallanexFactory)
                            {
                                SetBrhParametersDefaultValues(Convert.ToInt32(defaultValue));
                            }
                        }
                        else if (value.GetType() != typeof(BooleanAttribute))
                        {
                            // Plain numeric attributes show the interpreter's displayed default
                            // followed by the unit.
                            deviceParam.DisplayedFactoryValue = defaultValue + " "
                                        + deviceParam.UnitLabel;
                        }
                    }
                }
                else
                {
                    // Outside CUS mode the factory reference is OemConf0Value. A null value means
                    // no factory display is written.
                    string parameterValue = parameter.GetAttributeValue("OemConf0Value");
                    long defaultValueLong = ps3Interpreter.GetParameterDefaultValue(sMnemo);
                    //M008699 : If T3  BFR and NPR must be referenced to the factory.
                    if (sMnemo == "NPR")
                    {
                        // When BFR's current value differs from its OemConf0Value, NPR's factory
                        // reference becomes the interpreter's raw default, matching the NPR rule
                        // in UpdateParameterValueProperty.
                        DeviceParameter parameterA = BaseHandlerManager.GetCurrentConfiguration().GetParameter("BFR") as DeviceParameter;
                        if (parameterA != null)
                        {
                            string BFRValue = parameterA.GetAttribute(AttributeValue).AsString();
                            string OemValue = parameterA.OemConf0Value;
                            if (!BFRValue.Equals(OemValue))
                            {
                                parameterValue = defaultValueLong.ToString();
                            }
                        }
                    }
                    if (parameterValue != null)
                    {
                        string parameter_value = parameterValue;
                        long value_3 = 0;
                        // canBeTransform records whether the reference is numeric. Only numeric
                        // references are mapped through the possible-value codes.
                        bool canBeTransform = long.TryParse(parameter_value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value_3);
                        IExtendedAttribute attribute = parameter.GetAttribute(AttributeValue);
                        IEnumerableAttribute valueEnumerable = attribute as IEnumerableAttribute;
                        if (valueEnumerable != null)
                        {
                            Dictionary<string, int> possibleValues = ps3Interpreter.GetParameterPossibleValues(parameter.Id);
                            if (canBeTransform)
                            {
                                // The numeric code is cast to int to match the dictionary's value
                                // type. For example, "2" with {"LOW":2} turns parameter_value into
                                // "LOW".
                                if (possibleValues != null && possibleValues.ContainsValue((int)value_3))
                                {
                                    foreach (KeyValuePair<string, int> possibleValue in possibleValues)
                                    {
                                        if (possibleValue.Value == value_3)
                                        {
                                            parameter_value = possibleValue.Key;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (valueEnumerable != null)
                        {
                            // A mixed attribute whose current value has no enum display text is
                            // treated as numeric, so the factory reference is shown as a number
                            // rather than an enum label.
                            if (attribute is AbstractMixedAttribute && valueEnumerable.GetDisplayedValueFromCode(attribute.AsString()) == null)
                            {
                                if (numberOfDecimal > 0)
                                {
                                    decimal realValue;
                                    if (decimal.TryParse(parameter_value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out realValue))
                                    {
                                        // Scales by 10^numberOfDecimal. For example, "1234" with 2
                                        // decimals gives 12.34, shown as "12.34 V". TrimEnd
                                        // removes the trailing space when UnitLabel is empty.
                                        realValue /= (decimal)System.Math.Pow(10, numberOfDecimal);
                                        deviceParam.DisplayedFactoryValue = (realValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
                                            + deviceParam.UnitLabel).TrimEnd();
                                    }
                                }
                                else
                                {
                                    deviceParam.DisplayedFactoryValue = (parameter_value + " "
                                        + deviceParam.UnitLabel).TrimEnd();
                                }
                            }
                            else
                            {
                                // Enum display text for the code. This becomes null when the code
                                // has no display text.
                                deviceParam.DisplayedFactoryValue = valueEnumerable.GetDisplayedValueFromCode(parameter_value)?.TrimEnd();
                            }
                        }
                        else if (ps3Interpreter.ParameterMnemos.Contains(sMnemo))
                        {
                            // Non-enum parameters known to the interpreter use its formatting of
                            // value_3, which is 0 if the reference did not parse.
                            string formatedValue = ps3Interpreter.TransformRealValueToDisplayedValue(sMnemo, value_3);

                            deviceParam.DisplayedFactoryValue = string.Concat(formatedValue, " ", deviceParam.UnitLabel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets DisplayedUserFactoryValue and, for BrhParam, refreshes the bitfield parameters'
        /// factory values or their modified flags.
        /// </summary>
        protected virtual void UpdateParameterUserFactoryValueAttribute(object sender, string sMnemo, IParameter parameter, OpalInterpreter.IOpalInterpreter ps3Interpreter)
        {
            DeviceParameter deviceParam = parameter as DeviceParameter;
            if (deviceParam != null)
            {
                if (sMnemo == BrhParam)
                {
                    // In OEM mode, during consistency enabling or factory setting, the seven
                    // BrhParam factory values are rebuilt from OemConf0Value. In all other cases
                    // only their modified flags are recomputed against the existing factory
                    // values.
                    if (this.cgtyAttribute?.AsString()?.Equals(OEMValue) == true)
                    {
                        if (this.isEnableConsistencyInProgress || this.factorySettingisInProgress)
                        {
                            SetBrhParametersDefaultValues(Convert.ToInt32(deviceParam.OemConf0Value));
                        }
                        else
                        {
                            this.SetSpannerIconForBrhParameters();
                        }
                    }
                    else
                    {
                        this.SetSpannerIconForBrhParameters();
                    }
                }

                long defaultValue = ps3Interpreter.GetParameterDefaultValue(sMnemo);
                string defaultValueForced = ps3Interpreter.GetParameterDisplayedDefaultValue(sMnemo);
                // CUS mode always shows the interpreter's displayed default with the unit.
                if (cgtyAttribute?.AsString() == "CUS")
                {
                    deviceParam.DisplayedUserFactoryValue = defaultValueForced + " "
                                        + deviceParam.UnitLabel;
                }
                else
                {
                    // Outside CUS mode the Conf1Value attribute is shown only when it differs from
                    // the interpreter default compared as invariant text. When they are equal, the
                    // existing DisplayedUserFactoryValue is left unchanged.
                    IExtendedAttribute value = parameter.GetAttribute("Conf1Value");
                    if (value != null)
                    {
                        string conf0value = value.AsObject().ToString();
                        if (conf0value != defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture))
                        {
                            // Converts the stored raw value into display form through the
                            // configuration's interpreter when possible; otherwise the raw string
                            // is kept.
                            string returnValueString = TransformRealValueToDisplayedValue(value, conf0value);
                            deviceParam.DisplayedUserFactoryValue = returnValueString + " "
                                + deviceParam.UnitLabel;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the modifiedfs and modifiedex flags of BrhParam0..BrhParam6 (i from 0 to 6
        /// inclusive). Both flags become true when a parameter's value string differs from its
        /// DisplayedFactoryValue, and false otherwise. Nothing happens if ramConfiguration is null.
        /// </summary>
        public void SetSpannerIconForBrhParameters()
        {
            for (int i = 0; i <= 6; i++)
            {
                var sMnemo = BrhParam + i.ToString();
                var parameter = ramConfiguration?.GetParameter(sMnemo);
                var wAttribute = parameter?.GetAttribute(AttributeValue);
                var modifiedfsNew = wAttribute?.GetProperty(PropertyModifiedfs);
                var modifiedexNew = wAttribute?.GetProperty(PropertyModifiedex);
                DeviceParameter deviceParam = parameter as DeviceParameter;
                if (deviceParam != null)
                {
                    if (wAttribute?.AsString() != deviceParam.DisplayedFactoryValue)
                    {
                        if (modifiedfsNew != null)
                        {
                            modifiedfsNew.ChangeFrom(this, true, true);
                        }
                        if (modifiedexNew != null)
                        {
                            modifiedexNew.ChangeFrom(this, true, true);
                        }
                    }
                    else
                    {
                        if (modifiedfsNew != null)
                        {
                            modifiedfsNew.ChangeFrom(this, false, true);
                        }
                        if (modifiedexNew != null)
                        {
                            modifiedexNew.ChangeFrom(this, false, true);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Spreads one integer over BrhParam0..BrhParam6: bit i sets BrhParam{i}'s factory value to
        /// BrhParamHigh or BrhParamLow. The modified flags are then recomputed as in
        /// SetSpannerIconForBrhParameters.
        /// </summary>
        private void SetBrhParametersDefaultValues(int value)
        {
            //Converting integer number into string of 16 bit real values
            var realValue = Convert.ToString(value, 2).PadLeft(16, '0');
            char[] charArray = null;
            charArray = realValue.ToCharArray();
            // Reversing puts the least significant bit at index 0. For example, 5 becomes
            // "0000000000000101", reversed to "1010000000000000", so BrhParam0 and BrhParam2 are
            // high and the rest are low.
            Array.Reverse(charArray);

            for (int i = 0; i <= 6; i++)
            {
                var sMnemo = BrhParam + i.ToString();
                var parameter = ramConfiguration?.GetParameter(sMnemo);
                DeviceParameter deviceParam = parameter as DeviceParameter;
                var wAttribute = parameter?.GetAttribute(AttributeValue);
                var modifiedfsNew = wAttribute?.GetProperty(PropertyModifiedfs);
                var modifiedexNew = wAttribute?.GetProperty(PropertyModifiedex);
                if (deviceParam != null)
                {
                    if (charArray[i].ToString().Equals("1"))
                    {
                        deviceParam.DisplayedFactoryValue = BrhParamHigh;
                    }
                    else
                    {
                        deviceParam.DisplayedFactoryValue = BrhParamLow;
                    }
                    // This comparison uses the factory value just assigned, so the flags reflect
                    // the new defaults within the same pass.
                    if (wAttribute?.AsString() != deviceParam.DisplayedFactoryValue)
                    {
                        if (modifiedfsNew != null)
                        {
                            modifiedfsNew.ChangeFrom(this, true, true);
                        }
                        if (modifiedexNew != null)
                        {
                            modifiedexNew.ChangeFrom(this, true, true);
                        }
                    }
                    else
                    {
                        if (modifiedfsNew != null)
                        {
                            modifiedfsNew.ChangeFrom(this, false, true);
                        }
                        if (modifiedexNew != null)
                        {
                            modifiedexNew.ChangeFrom(this, false, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The factory value is set before the user factory value. For BrhParam, the second call
        /// may rebuild or re-flag the bitfield parameters after the first has set them.
        /// </summary>
        protected virtual void UpdateParameterFactoryValueAttributes(object sender, string sMnemo, IParameter parameter, OpalInterpreter.IOpalInterpreter ps3Interpreter)
        {
            UpdateParameterFactoryValueAttribute(sender, sMnemo, parameter, ps3Interpreter);
            UpdateParameterUserFactoryValueAttribute(sender, sMnemo, parameter, ps3Interpreter);
        }

        protected virtual void UpdateSimpleParameterMinValueAttribute(object sender, string sMnemo, IParameter parameter, OpalInterpreter.IOpalInterpreter ps3Interpreter)
        {
            DeviceParameter deviceParam = parameter as DeviceParameter;
            if (deviceParam != null)
            {
                // The interpreter's displayed minimum plus a space and the unit label.
                // Non-DeviceParameter parameters are ignored.
                deviceParam.DisplayedMinValue = ps3Interpreter.GetParameterDisplayedMinValue(sMnemo) + " "
                    + deviceParam.UnitLabel;
            }
        }

        protected virtual void UpdateSimpleParameterMaxValueAttribute(object sender, string sMnemo, IParameter parameter, OpalInterpreter.IOpalInterpreter ps3Interpreter)
        {
            DeviceParameter deviceParam = parameter as DeviceParameter;
            if (deviceParam != null)
            {
                // The interpreter's displayed maximum plus a space and the unit label.
                // Non-DeviceParameter parameters are ignored.
                deviceParam.DisplayedMaxValue = ps3Interpreter.GetParameterDisplayedMaxValue(sMnemo) + " "
                    + deviceParam.UnitLabel;
            }
        }

        /// <summary>
        /// Updates the simple parameter attribute range.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        internal virtual void UpdateSimpleParameterAttributeRange(object sender, string sMnemo, IParameter parameter, OpalInterpreter.IOpalInterpreter ps3Interpreter)
        {
            // Invariant culture keeps '.' as the decimal point, so the range text does not depend
            // on locale. For example, min 0 and max 100 give "+[0;100]".
            string maxValue = ps3Interpreter.GetNumericalParameterMaxValue(sMnemo).ToString(System.Globalization.CultureInfo.InvariantCulture);
            string minValue = ps3Interpreter.GetNumericalParameterMinValue(sMnemo).ToString(System.Globalization.CultureInfo.InvariantCulture);
            IExtendedAttribute relatedAttribute = parameter.GetAttribute(AttributeValue);
            if (relatedAttribute != null)
            {

                StringBuilder sb = new StringBuilder();

                sb.Append("+[");
                sb.Append(minValue);
                sb.Append(";");
                sb.Append(maxValue);
                sb.Append("]");

                relatedAttribute.UpdateRange(sb.ToString());
            }
        }

        /// <summary>
        /// Updates the Mixed parameter attribute range.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        internal virtual void UpdateMixedParameterAttributeRange(object sender, string sMnemo, IParameter parameter, OpalInterpreter.IOpalInterpreter ps3Interpreter)
        {
            // Builds a combined range: the numeric "+[min;max]" part followed by the enumerated
            // "+{key§key}" part. For example, 0..10 with keys OFF and AUTO gives
            // "+[0;10]+{OFF§AUTO}".
            string maxValue = ps3Interpreter.GetNumericalParameterMaxValue(sMnemo).ToString(System.Globalization.CultureInfo.InvariantCulture);
            string minValue = ps3Interpreter.GetNumericalParameterMinValue(sMnemo).ToString(System.Globalization.CultureInfo.InvariantCulture);
            IExtendedAttribute relatedAttribute = parameter.GetAttribute(AttributeValue);
            string numericRange = "+[0;255]";
            StringBuilder rangeBuilder = new StringBuilder();
            rangeBuilder.Append("+{");
            if (relatedAttribute != null)
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("+[");
                sb.Append(minValue);
                sb.Append(";");
                sb.Append(maxValue);
                sb.Append("]");

                numericRange = sb.ToString();
            }
            Dictionary<string, int> possibleValues = ps3Interpreter.GetParameterPossibleValues(sMnemo);
            // Without possible values no range is written at all, not even the numeric part.
            if (possibleValues != null)
            {
                foreach (string range in possibleValues.Keys)
                {
                    // A length above 2 means at least one key follows "+{", so "§" is placed only
                    // between keys.
                    if (rangeBuilder.Length > 2)
                    {
                        rangeBuilder.Append("§");
                    }
                    rangeBuilder.Append(range);
                }
                rangeBuilder.Append("}");

                if (relatedAttribute != null)
                {
                    relatedAttribute.UpdateRange(numericRange + rangeBuilder.ToString());
                }
            }

        }

        /// <summary>
        /// Updates the enum parameter attribute range.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        internal virtual void UpdateEnumParameterAttributeRange(object sender, string sMnemo, IParameter parameter, OpalInterpreter.IOpalInterpreter ps3Interpreter)
        {
            // Mnemos in ignoredEnumMnemosForRangeUpdate keep their existing range and their
            // range-changed flag.
            if (!this.ignoredEnumMnemosForRangeUpdate.Contains(sMnemo))
            {
                IExtendedAttribute relatedAttribute = parameter.GetAttribute(AttributeValue);

                StringBuilder sb = new StringBuilder();

                sb.Append("+{");
                foreach (string range in ps3Interpreter.GetParameterPossibleValues(sMnemo).Keys)
                {
                    // Same separator rule as the mixed range: "§" between keys, none before the
                    // first. No keys give "+{}".
                    if (sb.Length > 2)
                    {
                        sb.Append("§");
                    }
                    sb.Append(range);
                }
                sb.Append("}");

                if (relatedAttribute != null)
                {
                    relatedAttribute.UpdateRange(sb.ToString());
                }

                BooleanAttribute isRangeChanged = parameter.GetAttribute(RangeChangedAttributeName) as BooleanAttribute;
                if (isRangeChanged != null)
                {
                    bool isChanged = isRangeChanged.AsBoolean();
                    // The RangeChanged boolean is inverted on each call, so its value changes
                    // every time the range is rebuilt even when the range text is the same.
                    isRangeChanged.ChangeFrom(this, !isChanged, true);
                }
            }
        }

        /// <summary>
        /// Returns false for mnemos listed in isEnumTypeWithNumericDisplay. Otherwise the text must
        /// parse with NumberStyles.Number in invariant culture: "1,234.5" passes, while "1e3" and
        /// an empty string fail.
        /// </summary>
        private bool IsNumeric(string valueToTest, string sMnemo)
        {
            bool isNumeric = false;
            if (!this.isEnumTypeWithNumericDisplay.Contains(sMnemo))
            {
                double result;
                isNumeric = double.TryParse(valueToTest, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out result);
            }
            return isNumeric;
        }

        /// <summary>
        /// Transforms the data save real value into its displayed value
        /// depending on attribute type.
        /// </summary>
        /// <param name="relatedAttribute">Attribute holding the data.</param>
        /// <param name="realValue">Real data value.</param>
        /// <returns>Displayed data value.</returns>
        public string TransformRealValueToDisplayedValue(IAttribute relatedAttribute, string realValue)
        {
            // Returns realValue unchanged unless the attribute has a parent, is an integer type or
            // a numeric-looking enumerable, and belongs to a configuration found in
            // dicoGpByConfId.
            string returnValueString = realValue;
            if (relatedAttribute.Parent != null)
            {
                IParameter relatedParameter = ParametersHelper.GetRelatedParameterByAttribute(relatedAttribute);
                if (relatedAttribute is Int16Attribute || relatedAttribute is Int16Attribute ||
                    relatedAttribute is Int32Attribute || relatedAttribute is UInt16Attribute ||
                                            relatedAttribute is UInt32Attribute || (relatedAttribute is IEnumerableAttribute
                                                && IsNumeric(returnValueString, relatedParameter.Id)))
                {
                    if (relatedParameter.Parent is IConfiguration)
                    {
                        IConfiguration config = relatedParameter.Parent as IConfiguration;
                        string conf = string.Empty;
                        if (config != null)
                        {
                            conf = config.Id;
                            if (this.dicoGpByConfId.ContainsKey(conf))
                            {
                                struct_GP gp = this.dicoGpByConfId[conf];
                                // Attributes registered in dicoParamMnemoByAttValue get their
                                // mnemonic from that map. Other attributes are handled only when
                                // their Id is Conf0Value, in which case the parent's Id serves as
                                // the mnemonic.
                                if (gp.dicoParamMnemoByAttValue.ContainsKey(relatedAttribute))
                                {
                                    OpalInterpreter.IOpalInterpreter ps3Interpreter = gp.ps3Interpreter;
                                    string sMnemo = gp.dicoParamMnemoByAttValue[relatedAttribute];
                                    if (ps3Interpreter.ParameterMnemos.Contains(sMnemo))
                                    {
                                        long result;
                                        // A value that does not parse as a long is returned as
                                        // given, without formatting.
                                        if (long.TryParse(realValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
                                        {
                                            returnValueString = ps3Interpreter.TransformRealValueToDisplayedValue(sMnemo, result);
                                        }
                                    }
                                    else
                                    {
                                        // Mnemonics unknown to the interpreter take the text of
                                        // the same-named attribute from the configuration's
                                        // parameter instead.
                                        returnValueString = config.GetParameter(sMnemo).GetAttributeValue(relatedAttribute.Id);
                                    }
                                }
                                else if (relatedAttribute.Id == "Conf0Value")
                                {
                                    OpalInterpreter.IOpalInterpreter ps3Interpreter = gp.ps3Interpreter;
                                    string sMnemo = relatedAttribute.Parent.Id;
                                    if (ps3Interpreter.ParameterMnemos.Contains(sMnemo))
                                    {
                                        long result;
                                        if (long.TryParse(realValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
                                        {
                                            returnValueString = ps3Interpreter.TransformRealValueToDisplayedValue(sMnemo, result);
                                        }
                                    }
                                    else
                                    {
                                        // Same fallback as for mapped attributes: read the
                                        // Conf0Value text from the configuration's parameter when
                                        // the interpreter does not know the mnemonic.
                                        returnValueString = config.GetParameter(sMnemo).GetAttributeValue(relatedAttribute.Id);
                                    }

                                }
                            }

                        }

                    }
                }
            }
            return returnValueString;
        }
    }
}
