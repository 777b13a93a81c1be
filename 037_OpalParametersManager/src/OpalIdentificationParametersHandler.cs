/*
 * Copies identification values read from the drive into the Value attribute of matching parameters
 * in the current configuration, one parameter id at a time. The public entry point first runs a
 * fixed group (SIZE, OCCT, WCAL, EFW1), then NCV, VCAL and the option-slot and other ids. Before
 * O2CT and O3CT are copied, and O1CT on reference-only updates, the stored value is compared with
 * the drive's. A difference sets OptionBoardChanged, and for O3CT it can reset safety values. An
 * exception skips the rest of its batch, and the batch swallows it.
 */
using CommonDtmComponent.DtmOperations;
using CommonDtmInterfaces;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using System;


namespace OpalParametersManager
{
    public class OpalIdentificationParametersHandler : DtmIdentificationParameterHandler
    {
        private IModel deviceModel;
        /// <summary>
        /// This class only ever sets this field to true, when a compared option slot value differs
        /// from the drive's.
        /// </summary>
        public bool OptionBoardChanged=false;
        private readonly IBaseHandlerManager _baseHandlerManager;


        public OpalIdentificationParametersHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
            _baseHandlerManager = baseHandlerManager;
            // This is null when no brick is available. The safety password reset then has no
            // configuration and skips those writes.
            deviceModel = _baseHandlerManager.GetParametersManagerBrick()?.GetModel("DeviceParameters");
        }

        public override void UpdateIdentificationParameters(bool onlyReferenceChanged = false)
        {
            try
            {
                // The inner batch catches its own exceptions, so a failure there does not stop NCV
                // and the later ids. The inner batch also runs EFW1 before O1CT is copied below.
                UpdateIdentificationParameter(onlyReferenceChanged);
                UpdateIdentificationParameter("NCV", onlyReferenceChanged);

                UpdateIdentificationParameter("VCAL", onlyReferenceChanged);
                
                //Solid Option Board Form1                
                UpdateIdentificationParameter("O1CT", onlyReferenceChanged);
                UpdateIdentificationParameter("O1CG", onlyReferenceChanged);
                UpdateIdentificationParameter("O2CT", onlyReferenceChanged);
                UpdateIdentificationParameter("O2CG", onlyReferenceChanged);
                UpdateIdentificationParameter("O3CT", onlyReferenceChanged);
                UpdateIdentificationParameter("O3CG", onlyReferenceChanged);
                UpdateIdentificationParameter("C6CT", onlyReferenceChanged);
                UpdateIdentificationParameter("CTVU", onlyReferenceChanged);
                UpdateIdentificationParameter("VGP", onlyReferenceChanged);

            }
            catch (Exception)
            { }
        }

        public void UpdateIdentificationParameter(bool onlyReferenceChanged)
        {
            try
            {
                UpdateIdentificationParameter("SIZE", onlyReferenceChanged);
                UpdateIdentificationParameter("OCCT", onlyReferenceChanged);
                UpdateIdentificationParameter("WCAL", onlyReferenceChanged);
                UpdateIdentificationParameter("EFW1", onlyReferenceChanged);
            }
            catch (Exception)
            { }
        }
        public void UpdateIdentificationParameter(string parameterId, bool updateOnlyForReferenceChanged)
        {
            IConfiguration deviceConfiguration = _baseHandlerManager.GetCurrentConfiguration();
            // Dynamically fetch attribute and assign it.
            var attribute = deviceConfiguration?.GetParameter(parameterId)?.GetAttribute("Value");
            //Hard Reset for O1CT change
            if ((updateOnlyForReferenceChanged && parameterId == "O1CT") ||
                (parameterId == "O2CT") || (parameterId == "O3CT"))
            {
                // check for optionboard change
                long prevRefO1CT = _baseHandlerManager.DtmParameterValueHandler.GetCurrentValue(parameterId);
                ushort newRefO1CT = _baseHandlerManager.DtmIdentificationParameterHandler.GetValue("Drive_" + parameterId);
                if (prevRefO1CT != newRefO1CT)
                {
                    if (parameterId.Equals("O3CT"))
                    {
                        ResetSMVersionPWDIfOB3Removed(prevRefO1CT, newRefO1CT);
                    }

                    OptionBoardChanged = true;
                }
            }
            // The drive value is copied whether or not it changed.
            attribute?.ChangeFrom(this, _baseHandlerManager.DtmIdentificationParameterHandler.GetValue("Drive_" + parameterId));

            // Dynamically fetch custom attributes and update them based on conditions
            if (parameterId == "EFW1" && attribute != null)
            {
                // This condition is specifically to leave the EFW1 empty if there is no embedded ethernet (Since this is a optional Identification param, not all models have this parameter)
                if (!_baseHandlerManager.DtmParameterValueHandler.GetCurrentValue("O1CT").ToString().Equals("135"))
                {
                    attribute?.ChangeFrom(this,0);
                }
            }
            //Update Drive baud rate and Comm frame size param description
            if (parameterId == "O1CT" && attribute != null && _baseHandlerManager.GetSystemDevice() != null)
            {
                _baseHandlerManager.DtmIdentificationParameterHandler.SetCommunicationFrameSize(attribute);
            }
        }
        /// <summary>
        /// This method is only called when the two values differ, so the test comes down to "the
        /// new value is not 136". For example, previous 136 and new 0 resets, previous 0 and new
        /// 136 does not, and previous 0 and new 5 resets.
        /// </summary>
        private void ResetSMVersionPWDIfOB3Removed(long curValue, ushort driveObSlotValue)
        {
            if (curValue.Equals(136L) || !driveObSlotValue.Equals((ushort)136))
            {
                // O3SV lives in the current configuration, while the three passwords live in the
                // model's SafetyPwdConf configuration. Each write is skipped if its target is
                // missing.
                var SafetyConf = _baseHandlerManager.GetCurrentConfiguration();
                // turning off UI version 
                SafetyConf?.GetParameter("O3SV")?.GetAttribute("Value")?.ChangeFrom(this, 0);
                // resetting to default value
                IConfiguration safetyConf = deviceModel?.GetConfiguration("SafetyPwdConf");
                safetyConf?.GetParameter("SFMPWDA")?.GetAttribute("Value")?.ChangeFrom(this, 0);
                safetyConf?.GetParameter("SFMPWDB")?.GetAttribute("Value")?.ChangeFrom(this, 0);
                safetyConf?.GetParameter("SFMPWDC")?.GetAttribute("Value")?.ChangeFrom(this, 0);
            }
        }

    }
}
