namespace CommonSafetyPresenter.Common
{
    using System.Collections.Generic;
    using CommonParameterTemplates;
    using System;
    using System.Globalization;
    using ParametersManager.Architecture;
    using ParametersManager.Tools;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Mixed;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Model;
    using UIMessagesLibrary.UISpecificMessages;
    using KernelInterfaces.Techno;
    using CommonDtmPresenter.Module.ConfViewer.Common;
    using CommonDtmShared.Common;
    using CommonDtmPresenter.Common;

    /// <summary>
    /// Base business presenter for the panels displaying and editing the safety parameters
    /// </summary>
    public class CommonSafetyBasePanelBusinessPresenter : SketchViewCommonBusinessPresenter
    {
        /// <summary>
        /// Memory of the drive parameters model
        /// </summary>
        private IModel _safetydeviceParametersModel;

        /// <summary>
        /// The safety device parameter model path
        /// </summary>
        [ElementPath("#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel")]
        protected const string SafetyDeviceParametersModelPath = "#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// Initialize the presenter.
        /// </summary>
        /// <param name="controlsInfo">The calculated high level control information</param>
        /// <returns>true if success</returns>
        public override bool Initialize(Dictionary<string, SketchviewControlInfo> controlsInfo)
        {
            // This must run before base.Initialize. The base may call
            // InitializeLinkedConfiguration, which reads this model.
            var elementBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + SafetyDeviceParametersModelPath);
            _safetydeviceParametersModel = elementBrick.GetModel("DeviceParameters");

            return base.Initialize(controlsInfo);
        }

        /// <summary>
        /// Initializes the linked configuration.
        /// </summary>
        protected override void InitializeLinkedConfiguration()
        {
            this.LinkedConfiguration = _safetydeviceParametersModel.GetConfiguration("SafetyParameters");
        }

        /// <summary>
        /// Gets the incremented edit mode value.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="currentValue">The current value.</param>
        /// <returns>Incremented string</returns>
        public override object GetIncrementedEditModeValue(string parameterId, string currentValue)
        {
            var newValue = currentValue;

            IAttribute value = GetAttributeOfParameterFromLinkedConf(parameterId, "Value");
            IAttribute minValue = GetAttributeOfParameterFromLinkedConf(parameterId, "MinValue");
            IAttribute maxValue = GetAttributeOfParameterFromLinkedConf(parameterId, "MaxValue");

            // If any of the three attributes is missing or the text is empty, the value is
            // returned unchanged and nothing is written.
            if (!String.IsNullOrEmpty(currentValue) && value != null && minValue != null && maxValue != null)
            {
                long valueLong;
                // A failed parse leaves 0. For example, a non-numeric max becomes 0 and then
                // blocks every increment above 0.
                long.TryParse(value.AsObject().ToString(), out valueLong);

                long minLong;
                long.TryParse(minValue.AsObject().ToString(), out minLong);

                long maxLong;
                long.TryParse(maxValue.AsObject().ToString(), out maxLong);

                long increment = 1;
                long newValueLong = valueLong + increment;

                // The step is always one raw unit. For example, a value of 99 with a max of 100
                // becomes 100, and at 100 it stays 100.
                if (newValueLong <= maxLong)
                {
                    newValue = newValueLong.ToString(CultureInfo.InvariantCulture);
                    // The raw value is written to the model, not a scaled display value. The
                    // control gets it back scaled, as it is displayed, without its unit.
                    value.ChangeFrom(this, newValue);
                    newValue = CommonDtmShared.Common.Utilities.GetValueWithoutUnit(GetDisplayModeValue(parameterId, "Value"));
                }
            }

            return newValue;
        }

        /// <summary>
        /// Gets the edit mode value.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="currentValue">The current value.</param>
        /// <returns>The number decremented from its current value</returns>
        public override object GetDecrementedEditModeValue(string parameterId, string currentValue)
        {
            var newValue = currentValue;

            IAttribute value = GetAttributeOfParameterFromLinkedConf(parameterId, "Value");
            IAttribute minValue = GetAttributeOfParameterFromLinkedConf(parameterId, "MinValue");
            IAttribute maxValue = GetAttributeOfParameterFromLinkedConf(parameterId, "MaxValue");

            if (!String.IsNullOrEmpty(currentValue) && value != null && minValue != null && maxValue != null)
            {
                long valueLong;
                long.TryParse(value.AsObject().ToString(), out valueLong);

                long minLong;
                long.TryParse(minValue.AsObject().ToString(), out minLong);

                long maxLong;
                long.TryParse(maxValue.AsObject().ToString(), out maxLong);

                long decrement = 1;
                long newValueLong = valueLong - decrement;

                // The value is stepped down by one raw unit and kept at or above the minimum. For
                // example, 5 with a min of 5 stays 5.
                if (newValueLong >= minLong)
                {
                    newValue = newValueLong.ToString(CultureInfo.InvariantCulture);
                    value.ChangeFrom(this, newValue);
                    newValue = CommonDtmShared.Common.Utilities.GetValueWithoutUnit(GetDisplayModeValue(parameterId, "Value"));
                }
            }

            return newValue;
        }

        /// <summary>
        /// Writes the EditMode value.
        /// </summary>
        /// <param name="controlInfo">The control info.</param>
        /// <param name="forceWrite">if set to <c>true</c> [force write].</param>
        /// <param name="isWritable">if set to <c>true</c> [is writable].</param>
        /// <returns>Persisted value</returns>
        public override object WriteEditModeValue(SketchviewControlInfo controlInfo, bool forceWrite, bool isWritable)
        {
            var editValue = Convert.ToString(controlInfo.Value, CultureInfo.InvariantCulture);
            string parameterId = controlInfo.ParameterCode;

            // attribute with displayed value with unit
            IAttribute value = GetAttributeOfParameterFromLinkedConf(parameterId, "Value");
            IAttribute minValue = GetAttributeOfParameterFromLinkedConf(parameterId, "MinValue");
            IAttribute maxValue = GetAttributeOfParameterFromLinkedConf(parameterId, "MaxValue");

            // As in the step methods, an UpDown value is written only when the parameter has both
            // a MinValue and a MaxValue.
            if (!String.IsNullOrEmpty(editValue) && value != null)
            {
                string strippedValue;
                if (value is AbstractMixedAttribute)
                {
                    // For a mixed attribute, the unit is stripped only when the remaining text is numeric
                    var valueWithoutUnit = CommonDtmShared.Common.Utilities.GetValueWithoutUnit(editValue);
                    decimal parsedValue;
                    // If the text left after stripping the unit is not a decimal, the full edited
                    // text is kept. The mixed attribute then gets to parse it.
                    strippedValue = decimal.TryParse(valueWithoutUnit, out parsedValue) ? valueWithoutUnit : editValue;
                }
                else
                {
                    strippedValue = CommonDtmShared.Common.Utilities.GetValueWithoutUnit(editValue);
                }

                if (controlInfo.ValueControlType == ValueControlType.NumericUpDown)
                {
                    long currentLongValue;
                    // currentLongValue and the parsed text are not used in the range check. Only
                    // the scaled value below decides.
                    long.TryParse(strippedValue, out currentLongValue);

                    long minLong;
                    long.TryParse(minValue?.AsObject().ToString(), out minLong);

                    long maxLong;
                    long.TryParse(maxValue?.AsObject().ToString(), out maxLong);

                    // The scaling works on the edited text without its unit.
                    var valueToBePersisted = GetRawValueFromEditModeValue(strippedValue, parameterId);

                    decimal valueConverted;
                    decimal.TryParse(valueToBePersisted, NumberStyles.Number, CultureInfo.InvariantCulture, out valueConverted);

                    // The range check compares the raw, persisted value with the raw min and max.
                    // For example, an entry of 2.5 at a 0,1 scale becomes 25 and is checked
                    // against a raw range of 0 to 100.
                    if (minValue != null && maxValue != null && valueConverted >= minLong && valueConverted <= maxLong)
                    {
                        // Out-of-range entries are dropped silently. The returned display value
                        // then shows the unchanged stored value.
                        value.ChangeFromString(this, valueToBePersisted, true);
                    }
                }
                else
                {
                    value.ChangeFromDisplayedString(this, strippedValue, true);
                }

                // The stored value is read back rather than echoing the input, so the control
                // shows what was actually persisted.
                return GetDisplayModeValue(parameterId, "Value");
            }

            return null;
        }

        /// <summary>
        /// Gets the raw value of the edit mode value.
        /// </summary>
        /// <param name="displayValue">The edit mode value.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <returns>Raw edit mode value (removed the unit)</returns>
        protected override string GetRawValueFromEditModeValue(string displayValue, string parameterId)
        {
            string displayValueConverted = displayValue;
            IAttribute decimalPoint = base.GetAttributeOfParameterFromLinkedConf(
                            parameterId, "ParameterDecimalPlaces");

            decimal value;

            if (!String.IsNullOrEmpty(displayValue) && decimalPoint != null && decimal.TryParse(displayValue, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                var valueToBePersisted = decimalPoint.PersistedValueAsString();

                // The exact persisted text "0,1" marks a scale of one decimal place. Any other
                // setting leaves the value as typed.
                if ("0,1".Equals(valueToBePersisted))
                {
                    // Display to raw conversion: 2.5 becomes 25. This reverses the multiplication
                    // by 0.1 in GetDisplayModeValue.
                    value = value * 10;
                    displayValueConverted = value.ToString(CultureInfo.InvariantCulture);
                }
            }

            return displayValueConverted;
        }

        /// <summary>
        /// Add a call to the new method so that the min/max are displayed with the correct decimal point.
        /// </summary>
        /// <param name="sketchviewControlInfo">The calculated high level control information</param>
        /// <param name="deviceParameter">One of the current panel devices</param>
        protected override void GetParameterMinMaxValues(SketchviewControlInfo sketchviewControlInfo, DeviceParameter deviceParameter)
        {
            var paramId = sketchviewControlInfo.ParameterCode;
            // Min and max go through the same decimal scaling and unit suffix as the value, so
            // they match the displayed value.
            sketchviewControlInfo.MinValue = GetDisplayModeValue(paramId, "MinValue");
            sketchviewControlInfo.MaxValue = GetDisplayModeValue(paramId, "MaxValue");
        }

        /// <summary>
        /// Gets the display mode value.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="attributeId">The attribute id.</param>
        /// <returns>displayed value</returns>
        public override string GetDisplayModeValue(string parameterId, string attributeId)
        {
            string displayValue = String.Empty;
            IAttribute value = GetAttributeOfParameterFromLinkedConf(parameterId, attributeId);
            IAttribute unit = GetAttributeOfParameterFromLinkedConf(parameterId, "ParameterUnit");
            IAttribute decimalPoint = base.GetAttributeOfParameterFromLinkedConf(
                            parameterId, "ParameterDecimalPlaces");

            if (value != null)
            {
                displayValue = value.AsDisplayedValue();

                decimal context;
                // Non-numeric displayed values get neither scaling nor a unit.
                if (decimal.TryParse(displayValue, out context))
                {
                    if (decimalPoint != null)
                    {
                        var valueToBePersisted = decimalPoint.PersistedValueAsString();

                        if ("0,1".Equals(valueToBePersisted))
                        {
                            // Raw to display conversion for a 0,1 scale: a raw 25 is shown as 2.5.
                            context = context * (decimal)0.1;
                            displayValue = context.ToString(CultureInfo.InvariantCulture);
                        }
                    }

                    if (unit != null)
                    {
                        // The unit is appended after scaling, for example "2.5 V".
                        // WriteEditModeValue strips it again before parsing.
                        displayValue += " " + unit.AsDisplayedValue();
                    }
                }
            }

            return displayValue;
        }

        /// <summary>
        /// Gets the edit mode value.
        /// </summary>
        /// <param name="controlInfo">control info.</param>
        /// <returns>EditMode value (without unit)</returns>
        public override object GetEditModeValue(SketchviewControlInfo controlInfo)
        {
            if (controlInfo == null)
            {
                return null;
            }

            object controlInfoEditValue = base.GetEditModeValue(controlInfo);

            IAttribute decimalPoint = base.GetAttributeOfParameterFromLinkedConf(
                            controlInfo.ParameterCode, "ParameterDecimalPlaces");

            decimal value;

            // controlInfoEditValue is dereferenced here, so a null from the base throws.
            if (decimal.TryParse(controlInfoEditValue.ToString(), out value) && decimalPoint != null)
            {
                var valueToBePersisted = decimalPoint.PersistedValueAsString();

                if ("0,1".Equals(valueToBePersisted))
                {
                    // The edit value is scaled the same way as the display, but with no unit, so
                    // 25 becomes 2.5 for editing.
                    value = value * (decimal)0.1;
                    controlInfoEditValue = value.ToString(CultureInfo.InvariantCulture);
                }
            }

            return controlInfoEditValue;
        }
    }
}
