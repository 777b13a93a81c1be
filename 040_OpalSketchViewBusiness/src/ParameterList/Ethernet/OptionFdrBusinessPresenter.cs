/*
 * Handles the advanced FDR option panel with the same drive-status polling as the option presenter
 * above, but the firmware version does not change its behaviour. The push/restore button state is
 * always true, so the HMI event sent on each firmware change always carries true.
 * CheckFdrActionCompletion always reads status and error from the drive and never defers to the
 * base class. InitializePresenter and ReleasePresenter pair the subscription to the firmware
 * attribute in the same way.
 */
using System.Globalization;
using System.Threading;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using CommonDtmPresenter.Ethernet.Settings;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices.DriveTransportTypes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using UIMessagesLibrary.UISpecificMessages;
using KernelInterfaces.Techno;

using System;

namespace OpalSketchViewBusiness.ParameterList.Ethernet
{
    public class OptionFdrBusinessPresenter : FDRAdvancedBusinessPresenter
    {
        #region Fields
        private const string FdrStatusParam = "FDS0";
        private const string DeviceBrickPath = "#DEV#Drive#DeviceModule.DD.Device";
        private IDeviceBrick _deviceBrick;
        private IConfiguration _ramConfiguration;
        private string _driveFirmware = "";
        private const ushort FdrStatusParamAdd = 64433;
        private const ushort FdrErrorParamAdd = 64432;
        private IAttribute _fwVersionAttribute;
        #endregion

        #region Initialization
        //-----------------------------------------------------------------------
        public override bool InitializePresenter(string optionFdrPanelId)
        {
            // Base initialization runs first, and its result is returned regardless of the lookups
            // that follow.
            var result = base.InitializePresenter(optionFdrPanelId);
            string domain = kernel.DomainId;
            // The domain id prefix selects the device brick of the current domain.
            _deviceBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(domain + DeviceBrickPath);
            if (_devicePm != null)
            {
                _ramConfiguration = _devicePm.GetModel("DeviceParameters").GetConfiguration("RAM");
            }

            if (systemDevice != null)
            {
                _fwVersionAttribute = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version");
                if (_fwVersionAttribute != null)
                {
                    // Subscribed here and removed in ReleasePresenter; _driveFirmware is updated
                    // but not used in any decision in this class.
                    _fwVersionAttribute.ValueChanged += FwAttribute_ValueChanged;
                    _driveFirmware = _fwVersionAttribute.AsString();
                }
            }
            return result;
        }

        public override bool ReleasePresenter()
        {
            // InitializePresenter subscribes again.
            if (_fwVersionAttribute != null)
            {
                _fwVersionAttribute.ValueChanged -= FwAttribute_ValueChanged;
            }
            return base.ReleasePresenter();
        }

        private void FwAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            _driveFirmware = _fwVersionAttribute.AsString();
            var pushRestoreEnables = GetPushRestoreButtonState();
            // GetPushRestoreButtonState returns true here, so this event always reports the button
            // as enabled.
            NotifyHMIEventOccured(new UiEventMessage[] { new HMIEventMessage(panelId, "PushRestoreAlwaysEnabled", pushRestoreEnables) });

        }
        #endregion

        #region Method
        public override bool GetPushRestoreButtonState()
        {
            // The button is enabled for every firmware version, including an empty or unknown one.
            return true;
        }
        //-----------------------------------------------------------------------
        protected override bool CheckFdrActionCompletion()
        {
            // Waits four seconds on the calling thread before reading the status.
            Thread.Sleep(4000);

            bool boolResult = false;

            if (_deviceBrick != null && !_deviceBrick.ProtocolsManager.IsInTimeout())
            {
                object[] propertiesValue = null;
                // Status and error addresses are read together. A valid result is a true flag
                // followed by the ReadParamResult array, in request order.
                propertiesValue = _deviceBrick.ProtocolsManager.ExecuteCommunicationService("ReadParamsNonCons", new object[] { FdrStatusParamAdd, FdrErrorParamAdd });


                if (propertiesValue != null && propertiesValue.Length == 2 && propertiesValue[0] is bool && (bool)propertiesValue[0])
                {
                    ReadParamResult[] readFdrStatus = (ReadParamResult[])propertiesValue[1];

                    if (readFdrStatus != null)
                    {
                        uint status = readFdrStatus[0].value;
                        // Status 2 means completed successfully; the string comparison equals
                        // status == 2.
                        if (status.ToString(CultureInfo.InvariantCulture).Equals("2"))
                        {
                            _fdrActionResult = true;
                            boolResult = true;
                        }
                        else if (status.ToString(CultureInfo.InvariantCulture).Equals("7"))
                        {
                            // Status 7 means completed with failure; the caller receives true
                            // while _fdrActionResult is false.
                            _fdrActionResult = false;
                            boolResult = true;

                            uint error = readFdrStatus[1].value;
                            // Writing the error into "FDR1" turns the raw code into the displayed
                            // text stored in _fdrStatusOrError.
                            var parameter = _ramConfiguration.GetParameter("FDR1");
                            if (parameter != null)
                            {
                                var extendedAttribute = parameter.GetAttribute("Value");
                                extendedAttribute.ChangeFrom(this, error, true);
                                _fdrStatusOrError = extendedAttribute.AsDisplayedValue();
                            }
                        }
                        else
                        {
                            // Any other status leaves the action reported as not completed.
                            _fdrActionResult = false;
                            boolResult = false;
                        }
                    }
                }
            }

            return boolResult;
        }
        #endregion
    }
}
