/*
 * Downloads the safety configuration to the drive's safety module and reports connection state to
 * its panel. InitializePresenter resolves the drive and system device bricks and the
 * DeviceParameters model. It also subscribes to the Synchronized attribute, whose changes are
 * pushed to the HMI as "IsOnline" events. The "Download_SafetyConfiguration" action runs a fixed
 * sequence through SafetyModuleUtilityClass: configure with the stored safety password, write its
 * encrypted form to SFMPW, unlock, transfer the configuration file, poll until the configuration
 * status reaches 3, then validate and confirm. Status reads between steps refresh the values that
 * later steps pass on.
 */
using CommonDtmShared.SafetyModule;
using CommonParametersManager;
using RENLAVO.SysDev.Architecture;
using GUIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using System.Globalization;
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using FMP.FileTransfert;
using UIMessagesLibrary.UISpecificMessages;
using CommonDtmShared.Protection;

namespace CommonSafetyPresenter
{
    public class TransferSafetyConfigPanelBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        #region Private fields

        const string DeviceModuleElementId = @"#DEV#Drive#DeviceModule.CD.ParameterModel";
        const string SystemDeviceBrickPath = @"#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string DeviceBrickPath = @"#DEV#Drive#DeviceModule.DD.Device";
        private IModel _safetydeviceParametersModel;
        protected const string SafetyDeviceParametersModelPath = @"#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel";
        private ParametersManagerBrick _devicePm;
        private IModel DeviceParameterModel;
        private IDtmParametersManagerPort PmPort;

        /// <summary>
        /// The system device brick carries the file transfer and the configure, unlock, validate
        /// and confirm calls; the drive device brick is used only for status reads.
        /// </summary>
        private RENLAVO.SysDev.Architecture.DeviceBrick _systemBrick;
        private RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick;

        /// <summary>
        /// Name of the file content taken from the DeviceParameters model (version "V1") and
        /// written to SafetyFilePath on the device.
        /// </summary>
        const string encoderFileName = "CfgSafetyConfigurationVar";
        /// <summary>
        /// Set in InitializePresenter; its ValueChanged handler stays attached until
        /// ReleasePresenter.
        /// </summary>
        protected UInt32EnumAttribute SynchronizedAttribute;
        protected const string SynchronizedYes = @"YES";

        const string SafetyFilePath = @"Proc:/Mod/Conf/C/SFTY/SftyConfig.cfg";
        #endregion
        const string SynchronizedParameterPath = @"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        public const string ExtraDataPath = "SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        #region Public methods
        #region Implementation of SketchViewBaseBusinessPresenter
        /// <summary>
        /// Treats the current request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns answer to UI</returns>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage response = null;
            if (request is SetInfoRqst)
            {
            }
            else if (request is GetInfoRqst)
            {
                var getInfoRequest = (GetInfoRqst)request;
                // Only these two ids get an answer; other GetInfoRqst ids, and SetInfoRqst, return
                // null.
                if (getInfoRequest.InfoId == "IsPS3FDT" || getInfoRequest.InfoId == "IsOnline")
                {
                    response = GetInfoIdValue(getInfoRequest.InfoId);
                }
            }
            else if (request is PerformActionRqst)
            {
                var performActionRequest = (PerformActionRqst)request;
                response = PerformAction(performActionRequest.ActionId, performActionRequest.Arguments);
            }
            return response;
        }

        UiResponseMessage PerformAction(string actionId, object arguments)
        {
            var performActionResponse = new PerformActionRspExt(panelId) { Success = false };
            bool success = false;
            // Any other action, or this one while IsOnline is false, returns a response with
            // Result false.
            if (actionId == "Download_SafetyConfiguration" && IsOnline)
            {
                SafetyModuleUtilityClass safetyModuleUtilityClass = new SafetyModuleUtilityClass();
                ushort sftyPasswordOld = 0, sftyAccessStatus = 0, sftyConfigStatus = 0;
                bool safetyStatusSynchronized = false;

                // Each status call refreshes all four locals through ref, so later steps use the
                // access status and old password from the most recent read.
                safetyModuleUtilityClass.GetSafetyConfigurationStatus(deviceBrick, ref sftyAccessStatus, ref sftyPasswordOld, ref sftyConfigStatus, ref safetyStatusSynchronized);

                object[] attributeValue = new object[2];
                // Configure receives the stored safety password and an empty second value.
                attributeValue[0] = CommonDtmShared.Properties.Settings.Default.SafetyPassword;
                attributeValue[1] = string.Empty;
                safetyModuleUtilityClass.ConfigureSafetyConfigurtion(_systemBrick, attributeValue);

                byte[] encryptedPassword = ProtectionUtilities.GetEncrypetedPassword(CommonDtmShared.Properties.Settings.Default.SafetyPassword);
                if (encryptedPassword != null)
                {
                    // The encrypted bytes are copied into an 8-byte buffer, so a shorter result is
                    // padded with zeros before being read as one 64-bit number. For example, bytes
                    // 01 02 become 513 on a little-endian machine.
                    var tmpPasswordBuffer = new byte[8];
                    Array.Copy(encryptedPassword, 0, tmpPasswordBuffer, 0, encryptedPassword.Length);
                    var encryptedPasswordUInt32 = BitConverter.ToUInt64(tmpPasswordBuffer, 0);

                    IParameter param = DeviceParameterModel.GetConfiguration("SafetyModule").GetParameter("SFMPW");
                    if (param != null)
                    {
                        // The number goes into SFMPW as an invariant-culture decimal string, so
                        // the text does not depend on the current culture.
                        param.GetAttribute("Value").ChangeFromString(this, encryptedPasswordUInt32.ToString(CultureInfo.InvariantCulture));
                    }
                }
                safetyModuleUtilityClass.GetSafetyConfigurationStatus(deviceBrick, ref sftyAccessStatus, ref sftyPasswordOld, ref sftyConfigStatus, ref safetyStatusSynchronized);

                // Go to earmark state
                safetyModuleUtilityClass.UnlockSafetyConfigurtion(_systemBrick);

                safetyModuleUtilityClass.GetSafetyConfigurationStatus(deviceBrick, ref sftyAccessStatus, ref sftyPasswordOld, ref sftyConfigStatus, ref safetyStatusSynchronized);

                //Downloading file and saving it in the path specified
                var data = DeviceParameterModel.GetFileContent(encoderFileName, "V1", "");
                // The whole model content is sent in one DownloadFile call; success of the
                // transfer is judged afterwards by the status poll, not by this call's result.
                var fileArgs = new FileTransferArgs() { FileOpenMode = "w", FilePath = SafetyFilePath, OperationAborted = false, DataToTransfer = data };
                _systemBrick.ProtocolsManager.ExecuteCommunicationService("DownloadFile", new object[] { fileArgs });

                int remainingTimeOut;
                // Polls without pausing for at most 10000 ms of Environment.TickCount time. With a
                // start of 1000, a reading at 11500 leaves -500 and ends the loop even if the
                // status never reached 3.
                int startTickCount = Environment.TickCount;
                do
                {
                    safetyModuleUtilityClass.GetSafetyConfigurationStatus(deviceBrick, ref sftyAccessStatus, ref sftyPasswordOld, ref sftyConfigStatus, ref safetyStatusSynchronized);
                    remainingTimeOut = 10000 - (Environment.TickCount - startTickCount);
                } while (sftyConfigStatus != (ushort)3 && remainingTimeOut > 0);
                // Validation and confirmation run only once the status reached 3; otherwise
                // Result stays false.
                if (sftyConfigStatus == (ushort)3)
                {
                    success = true;
                    // Validation uses the old password and access status from the last poll;
                    // confirmation uses the password from the status read after validation.
                    safetyModuleUtilityClass.ValidateSafetyConfigurtion(_systemBrick, sftyPasswordOld, sftyAccessStatus);
                    safetyModuleUtilityClass.GetSafetyConfigurationStatus(deviceBrick, ref sftyAccessStatus, ref sftyPasswordOld, ref sftyConfigStatus, ref safetyStatusSynchronized);
                    safetyModuleUtilityClass.ConfirmSafetyConfigurtion(_systemBrick, sftyPasswordOld);
                    safetyModuleUtilityClass.GetSafetyConfigurationStatus(deviceBrick, ref sftyAccessStatus, ref sftyPasswordOld, ref sftyConfigStatus, ref safetyStatusSynchronized);
                }

            }
            // Result is true once the status reached 3, whatever the later validate and confirm
            // calls do.
            performActionResponse.Result = success;
            return performActionResponse;
        }

        private void SynchronizedAttributeValueChanged(object sender, IAttribute attribute)
        {
            bool isOnline = false;
            if (attribute != null)
            {
                // Only the exact string "YES" counts as synchronized; a null attribute reports
                // false.
                isOnline = attribute.AsString() == SynchronizedYes;
            }
            var eventMsg = new EventInfo(panelId) { InfoId = "IsOnline", Value = isOnline };
            NotifyHMIEventOccured(new[] { eventMsg });
        }

        public override bool InitializePresenter(string id)
        {
            // panelId is assigned before anything can fail, so it is set even when this method
            // returns false.
            panelId = id;
            if (kernel == null)
            {
                return false;
            }
            bool isPsPresenterInitialized;
            ParametersManagerBrick pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DeviceModuleElementId);
            // PmPort is assigned inside the condition and must be an IDtmParametersManagerPort;
            // otherwise DeviceParameterModel stays null and initialization fails below.
            if (kernel.ElementsProvider.ContainsElement(kernel.DomainId + DeviceModuleElementId) && (PmPort = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DeviceModuleElementId).parameterManagerPort as IDtmParametersManagerPort) != null)
            {
                DeviceParameterModel = PmPort.GetModel("DeviceParameters");
            }

            _systemBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + SystemDeviceBrickPath);
            deviceBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + DeviceBrickPath);
            ParametersManagerBrick safetyDevicepm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + SafetyDeviceParametersModelPath);
            _safetydeviceParametersModel = safetyDevicepm.GetModel("DeviceParameters");
            var headerElements = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#" + ExtraDataPath);
            SynchronizedAttribute = headerElements.parameterManagerPort.GetAttribute(SynchronizedParameterPath) as UInt32EnumAttribute;
            if (SynchronizedAttribute != null)
            {
                // The subscription is made before the success check below, so it exists even when
                // this method returns false; ReleasePresenter removes it.
                SynchronizedAttribute.ValueChanged += SynchronizedAttributeValueChanged;
            }

            if (pm != null && DeviceParameterModel != null)
            {
                _devicePm = pm;
                isPsPresenterInitialized = true;
            }
            else
            {
                isPsPresenterInitialized = false;
            }

            // The && skips base initialization when the device model or its brick is missing.
            return isPsPresenterInitialized && base.InitializePresenter(id);
        }
        public override bool ReleasePresenter()
        {
            // Base release runs first, then the Synchronized handler is detached; the field itself
            // is kept.
            base.ReleasePresenter();
            if (SynchronizedAttribute != null)
            {
                SynchronizedAttribute.ValueChanged -= SynchronizedAttributeValueChanged;
            }
            return true;
        }
        #endregion

        #endregion
    }
}
