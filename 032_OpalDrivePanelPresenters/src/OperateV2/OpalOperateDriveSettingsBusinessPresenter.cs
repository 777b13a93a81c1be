/*
 * Gives the sketch-view drive-settings presenter the same option-board handling as the display
 * presenter, driven by the O1CT Value attribute in the RAM configuration. The current value is
 * applied during initialization and reapplied on each change. "ADV" adds the DPAC subgroup to the
 * possible parameters and populates its supported list. Any other non-empty value removes the
 * subgroup and the DPAC parameters from the selection, then sends "UpdateSettingsControl" with the
 * selection to the HMI. Release unsubscribes before handing over to the base.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using System;
using CommonDtmPresenter.OperateV2.Settings;

namespace OpalDrivePanelPresenters.OperateV2
{
    public class OpalOperateDriveSettingsBusinessPresenter : SketchViewSettingBusinessPresenter
    {
        private const string DpacOptionCard = "ADV";
        private IAttribute _o1ctAttribute;
        private OperateDpacOptionBoardParametersHandler _dpacOptionBoardParametersHandler;

        public override bool InitializePresenter(string id)
        {
            bool result = false;

            // Exceptions from base initialization or the option-board lookup are swallowed, so a
            // failure after the base call still returns the base result.
            try
            {
                result = base.InitializePresenter(id);
                
                // Created on each initialization; with a null DeviceModel the handler's group is null.
                _dpacOptionBoardParametersHandler = new OperateDpacOptionBoardParametersHandler(DeviceModel);

                if (DeviceModel != null)
                {
                    _o1ctAttribute = DeviceModel.GetConfiguration("RAM")?.GetParameter("O1CT")?.GetAttribute("Value");
                    if(_o1ctAttribute != null)
                    {
                        _o1ctAttribute.ValueChanged += OptionboardO1CTValueChanged;
                        // Run immediately so the settings reflect the board already fitted, not
                        // only later changes.
                        UpdateDriveSettingsSectionBasedOnOptionBoard(_o1ctAttribute);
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
                // Guarded because the attribute stays null when initialization did not find it or
                // threw before setting it.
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
            UpdateDriveSettingsSectionBasedOnOptionBoard(attribute);
        }
        
        private void UpdateDriveSettingsSectionBasedOnOptionBoard(IAttribute attribute)
        {
            if (attribute != null && _dpacOptionBoardParametersHandler != null)
            {
                var attributeValue = attribute.AsString();
                // Null or empty text leaves both groups untouched.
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
                        // Sent only on the removal path, carrying the selection after the DPAC
                        // parameters were taken out.
                        SendInfoToHmi("UpdateSettingsControl", SelectedParameterGroup);
                    }
                }
            }
        }
    }
}
