/*
 * Extends the display presenter so its parameter lists follow the option board reported by the RAM
 * parameter O1CT. Initialization builds an OperateDpacOptionBoardParametersHandler from the device
 * model, subscribes to O1CT's Value attribute and applies its current value at once; every later
 * change reapplies it. The value "ADV" attaches the DPAC subgroup to the possible parameters and
 * populates its supported list. Any other non-empty value detaches it, strips DPAC parameters from
 * the selection and sends "UpdateMonitoringControl" to the HMI.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using OperateV2.Model;

namespace OpalDrivePanelPresenters.OperateV2
{
    public class OpalOperateDisplayBusinessPresenter : DisplayBusinessPresenter
    {
        /// <summary>
        /// Compared with ==, so only the exact, case-sensitive text selects the DPAC path.
        /// </summary>
        private const string DpacOptionCard = "ADV";
        private IAttribute _o1ctAttribute;
        private OperateDpacOptionBoardParametersHandler _dpacOptionBoardParametersHandler;

        public override bool InitializePresenter(string id)
        {
            bool result = false;
            // Any exception, including one from base initialization, is swallowed; result then
            // keeps false if the base call threw, or the base result otherwise.
            try
            {
                result = base.InitializePresenter(id);
                
                // Created on each initialization so it follows the current DeviceModel; DeviceModel may be null here,
                // and the handler then holds no group.
                _dpacOptionBoardParametersHandler = new OperateDpacOptionBoardParametersHandler(DeviceModel);

                if (DeviceModel != null)
                {
                    // The null-conditional chain yields null when the RAM configuration, the O1CT
                    // parameter or its Value attribute is absent, and then nothing is subscribed.
                    _o1ctAttribute = DeviceModel.GetConfiguration("RAM")?.GetParameter("O1CT")?.GetAttribute("Value");
                    if(_o1ctAttribute != null)
                    {
                        _o1ctAttribute.ValueChanged += OptionboardO1CTValueChanged;
                        // Applied once here so the lists match the fitted board before any change
                        // event arrives.
                        UpdateDisplaySectionBasedOnOptionBoard(_o1ctAttribute);
                    }
                }
            }
            catch (Exception) // Fail to retrieve Option board attribute
            {
            }

            return result;
        }

        public override bool ReleasePresenter()
        {
            try
            {
                if (_o1ctAttribute != null)
                {
                    _o1ctAttribute.ValueChanged -= OptionboardO1CTValueChanged;
                }
            }
            catch (Exception) // Fail to unsubscribe Option board
            { }

            return base.ReleasePresenter();
        }

        private void OptionboardO1CTValueChanged(object sender, IAttribute attribute)
        {
            UpdateDisplaySectionBasedOnOptionBoard(attribute);
        }

        private void UpdateDisplaySectionBasedOnOptionBoard(IAttribute attribute)
        {
            if (attribute != null && _dpacOptionBoardParametersHandler != null)
            {
                var attributeValue = attribute.AsString();
                // A null or empty value changes nothing: the DPAC subgroup is neither added nor
                // removed.
                if (!string.IsNullOrEmpty(attributeValue))
                {
                    if (attributeValue == DpacOptionCard)
                    {
                        _dpacOptionBoardParametersHandler.AddSubGroupToGroup(PossibleParameterGroup);
                        PopulateSupportedListOfParameters(_dpacOptionBoardParametersHandler.dpacOptionBoardGroup);
                    }
                    else
                    {
                        _dpacOptionBoardParametersHandler.RemoveDpacParametersFromGroup(PossibleParameterGroup, SelectedParameterGroup);
                        SendInfoToHmi("UpdateMonitoringControl", SelectedParameterGroup);
                    }
                }
            }
        }
    }
}
