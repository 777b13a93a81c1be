// Stand-in for the common DTM presenters' sketch view business presenter: a control's value while it is edited (up/down steps, the value without its unit).
using System.Globalization;
using CommonDtmShared.Common;
using CommonParametersManager;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace CommonDtmPresenter.Common
{
    public partial class SketchViewCommonBusinessPresenter
    {
        /// <summary>The edited value one step up (its number plus one, without its unit); the text as it is when it is no number.</summary>
        public virtual object GetIncrementedEditModeValue(string parameterId, string currentValue)
        {
            return Step(currentValue, 1);
        }

        /// <summary>The edited value one step down (its number minus one, without its unit); the text as it is when it is no number.</summary>
        public virtual object GetDecrementedEditModeValue(string parameterId, string currentValue)
        {
            return Step(currentValue, -1);
        }

        /// <summary>The value to write for an edited value: the number without its unit, as the engine takes it.</summary>
        protected virtual string GetRawValueFromEditModeValue(string displayValue, string parameterId)
        {
            string text = Utilities.GetValueWithoutUnit(displayValue);
            IAttribute value = GetAttributeOfParameterFromLinkedConf(parameterId, "Value");
            return value != null && devicePort is IDtmParametersManagerPort dtmPort ? dtmPort.TransformDisplayedValueToRealValue(value, text) : text;
        }

        /// <summary>The control's value as it is edited: an enumeration's label, else the displayed number without its unit.</summary>
        public virtual object GetEditModeValue(SketchviewControlInfo controlInfo)
        {
            IAttribute value = GetAttributeOfParameterFromLinkedConf(controlInfo.ParameterCode, "Value");
            if (value == null) return null;
            string shown = GetDisplayModeValue(controlInfo.ParameterCode, "Value");
            return value is IEnumerableAttribute ? shown : Utilities.GetValueWithoutUnit(shown);
        }

        private static object Step(string currentValue, int step)
        {
            decimal number;
            string text = Utilities.GetValueWithoutUnit(currentValue);
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number)) return currentValue;
            return (number + step).ToString(CultureInfo.InvariantCulture);
        }
    }
}
