/*
 * Handles the FDR option panel for one drive. The push/restore button is enabled unless the drive
 * firmware string is exactly "V1.1IEXX". For any other firmware, completion of an FDR action is
 * read directly from the drive. InitializePresenter resolves the device brick, the RAM parameter
 * configuration and the firmware version attribute, and subscribes to that attribute's changes;
 * ReleasePresenter removes the subscription. On each firmware change the handler recomputes the
 * button state and sends it to the panel as an HMI event. CheckFdrActionCompletion waits, reads a
 * status and an error code in one service call, and sets _fdrActionResult from them.
 */
using System.Globalization;
using System.Threading;
using CommonDtmPresenter.Ethernet.Settings;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices.DriveTransportTypes;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalSketchViewBusiness.ParameterList.Ethernet
{
    public class OpalFdrOptionBusinessPresenter : FDROptionBusinessPresenter
    {
        #region Fields
        private const string FdrStatusParam = "FDS1";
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
        public override bool InitializePresenter(string pnlId)
        {
            // Base initialization runs first. Its result is returned unchanged, whatever the
            // lookups below find.
            var result = base.InitializePresenter(pnlId);
            string domain= kernel.DomainId;
            // The brick path is prefixed with the current domain id, so the element resolved
            // belongs to this domain.
            _deviceBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(domain + DeviceBrickPath);
            if (_devicePm != null)
            {
                _ramConfiguration = _devicePm.GetModel("DeviceParameters").GetConfiguration("RAM");
            }

            if (systemDevice != null)
            {
                // If this attribute is not found, _driveFirmware stays empty. An empty string
                // never equals "V1.1IEXX", so the button stays enabled and completion is read from
                // the drive.
                _fwVersionAttribute = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version");
                if(_fwVersionAttribute != null)
                {
                    // After this first read, the handler keeps _driveFirmware current until
                    // ReleasePresenter unsubscribes it.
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
            // Reads the value again from the stored attribute rather than from the event argument.
            _driveFirmware = _fwVersionAttribute.AsString();
            var pushRestoreEnables = GetPushRestoreButtonState();
            // Sends the recomputed state to this panel under the event name
            // "PushRestoreAlwaysEnabled".
            NotifyHMIEventOccured(new UiEventMessage[] { new HMIEventMessage(panelId, "PushRestoreAlwaysEnabled", pushRestoreEnables) });
            
        }
        #endregion

        #region Method
        public override bool GetPushRestoreButtonState()
        {
            // Exact, case-sensitive match: only "V1.1IEXX" disables the button, and an empty or
            // any other version enables it.
            return !"V1.1IEXX".Equals(_driveFirmware);
        }
        //-----------------------------------------------------------------------
        protected override bool CheckFdrActionCompletion()
        {
            // Blocks the calling thread for four seconds before the status is read.
            Thread.Sleep(4000);

            // Stays false when there is no brick, the protocol is in timeout, the read fails or
            // the returned array is null.
            bool boolResult = false;

            if (!"V1.1IEXX".Equals(_driveFirmware))
            {
                if (_deviceBrick != null && !_deviceBrick.ProtocolsManager.IsInTimeout())
                {
                    object[] propertiesValue = null;
                    // Both addresses are read in one call. The result is checked below as a
                    // success flag followed by a ReadParamResult array, with the status at index 0
                    // and the error at index 1.
                    propertiesValue = _deviceBrick.ProtocolsManager.ExecuteCommunicationService("ReadParamsNonCons", new object[] { FdrStatusParamAdd, FdrErrorParamAdd });


                    if (propertiesValue != null && propertiesValue.Length == 2 && propertiesValue[0] is bool && (bool)propertiesValue[0])
                    {
                        ReadParamResult[] readFdrStatus = (ReadParamResult[])propertiesValue[1];

                        if (readFdrStatus != null)
                        {
                            uint status = readFdrStatus[0].value;
                            // Comparing the invariant-culture string with "2" is equivalent to
                            // status == 2, which is treated as completed with success.
                            if (status.ToString(CultureInfo.InvariantCulture).Equals("2"))
                            {
                                _fdrActionResult = true;
                                boolResult = true;
                            }
                            else if (status.ToString(CultureInfo.InvariantCulture).Equals("7"))
                            {
                                // Status 7 counts as completed (return true) but failed
                                // (_fdrActionResult false).
                                _fdrActionResult = false;
                                boolResult = true;

                                uint error = readFdrStatus[1].value;
                                // The raw error code is written into the RAM parameter "FDR1". Its
                                // displayed form becomes _fdrStatusOrError, so the panel shows
                                // text rather than the number.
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
                                // Any other status value counts as not yet completed.
                                _fdrActionResult = false;
                                boolResult = false;
                            }
                        }
                    }
                }

            }
            else
            {
                // For firmware "V1.1IEXX", deciding completion is left entirely to the base class.
                boolResult = base.CheckFdrActionCompletion();
            }

            return boolResult;
        }
        /// <summary>
        /// These three overrides give the base class fixed values: the DHCP parameter id, the file
        /// path on the drive and the configuration name.
        /// </summary>
        protected override string GetDhcpParameterId()
        {
            return "IM10";
        }
        protected override string GetFilePath()
        {
            return "Proc:/Mod/Diag/A/ADV/UAP0/DiagFdrClient0.bin";
        }
        protected override string GetConfigurationName()
        { return "FDROption"; }

        #endregion
    }
}
