using System;
using System.Globalization;
using CommonDtmPresenter.Common;
using CommonDtmShared.Common;
using CommonParametersManager;
using OpalSketchViewCommon;
using ParametersManager.Architecture;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalSketchViewBusiness.MotorControl
{
    /// <summary>
    /// Business presenter of the motor panels (motor control, advanced motor characteristics). "CalculateMotorPower"
    /// gives the rated motor power in kW from the rated voltage, current and cosine phi, P = √3 × UNS × NCR × cos φ / 1000,
    /// with the decimals of NPR; when one of them is not a number, the last rated power is given back.
    /// </summary>
    public class MotorControlBusinessPresenter : SketchViewCommonBusinessPresenter
    {
        private const string DeviceParametersPath = "#DEV#Drive#DeviceModule.CD.ParameterModel";

        public override PerformActionRspExt ExecuteAction(string actionId, object arguments)
        {
            var motorParameters = arguments as MotorPowerFormulaParameters;
            if (actionId != "CalculateMotorPower" || motorParameters == null)
            {
                return base.ExecuteAction(actionId, arguments);
            }

            return new PerformActionRspExt(panelId) { ActionId = actionId, Success = true, Result = CalculateMotorPower(motorParameters) };
        }

        private string CalculateMotorPower(MotorPowerFormulaParameters motorParameters)
        {
            double voltage;
            double current;
            double cosinePhi;
            if (!ParseNumber(motorParameters.UNS, out voltage) || !ParseNumber(motorParameters.NCR, out current)
                || !ParseNumber(motorParameters.CosinePhi, out cosinePhi))
            {
                return motorParameters.NPR;
            }

            double power = Math.Sqrt(3) * voltage * current * cosinePhi / 1000;
            var port = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DeviceParametersPath)?.parameterManagerPort as IDtmParametersManagerPort;
            uint decimals = port != null ? port.GetParameterNumberOfDecimal("NPR") : 2;
            return power.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }

        /// <summary>A displayed value, its unit dropped.</summary>
        private static bool ParseNumber(string displayedValue, out double value)
        {
            return double.TryParse(Utilities.GetValueWithoutUnit(displayedValue), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
