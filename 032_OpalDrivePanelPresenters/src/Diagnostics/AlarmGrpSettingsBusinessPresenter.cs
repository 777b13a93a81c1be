/*
 * Serves the alarm-group settings dialog by relaying HMI requests to the grid presenter of the
 * "AlarmSettingsPanel" panel and by reporting the motor-running state. Initialization finds the
 * GUI manager, which both grid-forwarding paths need in order to look the panel up. The set-info
 * requests "UpdateGridTable" and "UpdateParamModel" go to that grid presenter. A "MotorRunning"
 * get-info request reads the state from the system device module's extra-data parameters and
 * subscribes to its changes, and each later change is pushed to the HMI as an event. Release
 * removes that subscription before the base release runs.
 */
using System;
using GUILibraryInterfaces.UIPresenter;
using GUIManager.Architecture;
using GUIManager.Common;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using UIMessagesLibrary.UISpecificMessages;
using OpalDriveCommon;

namespace OpalDrivePanelPresenters.Diagnostics
{
    public class AlarmGrpSettingsBusinessPresenter : PSDialogBoxGenericPresenter
    {
        /// <summary>
        /// Set in InitializePresenter from the first GUIManagerBrick element; both forwarding
        /// methods do nothing while it is null.
        /// </summary>
        private GUIManagerBrick _guiManager;
        private const string AlarmSettingsPanel = "AlarmSettingsPanel";
        private const string ExtraDataPath = "SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private const string MotorRunningParamPath = "MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value";
        /// <summary>
        /// Null until a "MotorRunning" request finds the attribute; ReleasePresenter unsubscribes
        /// only when it is set.
        /// </summary>
        protected IAttribute MotorRunningAttribute;

        /// <summary>
        /// Starts true and is what a "MotorRunning" request answers when the brick or attribute
        /// cannot be found, so a first request with no extra-data brick returns true.
        /// </summary>
        private bool _runningState = true;
        public override bool InitializePresenter(string mpanelId)
        {
            var isInitialized = false;
            panelId = mpanelId;
            _guiManager = kernel.ElementsProvider.GetElements<GUIManagerBrick>()[0];

            if (_guiManager != null)
            {
                isInitialized = true;
            }

            // The && short-circuits: when no GUI manager was found, base initialization is not run
            // and false is returned.
            return isInitialized && base.InitializePresenter(panelId);
        }

        public override bool ReleasePresenter()
        {
            if (MotorRunningAttribute != null)
            {
                MotorRunningAttribute.ValueChanged -= MotorRunningChanged;
            }

            return base.ReleasePresenter();
        }

        public override UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request)
        {
            UiResponseMessage uiResponseMessage = null;

            // Set requests produce no response: uiResponseMessage stays null for them and for any
            // unrecognized request.
            if (request is SetInfoRqst setInfo)
            {
                if (setInfo.InfoId == "UpdateGridTable")
                {
                    // The value is cast with as, so a value that is not an AlarmGrpSetting reaches
                    // the grid as null.
                    UpdateGridTable(setInfo.InfoId, setInfo.Value as AlarmGrpSetting);
                }
                else if (setInfo.InfoId == "UpdateParamModel")
                {
                    UpdateParamModel();
                }
            }
            else if (request is GetInfoRqst getInfoRqst)
            {
                if (getInfoRqst.InfoId == "MotorRunning")
                {
                    // The answer is the value read now, or the last known state if reading fails.
                    _runningState = SubscribeToMotorRunning();
                    return new GetInfoRsp(panelId) { InfoId = getInfoRqst.InfoId, Value = _runningState };
                }
            }

            return uiResponseMessage;
        }

        private bool SubscribeToMotorRunning()
        {
            // The brick instance id is the kernel's domain id joined by "#" to the extra-data
            // model path.
            string extraDataInstanceId = kernel.DomainId + "#" + ExtraDataPath;
            ParametersManagerBrick extraDataPmBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(extraDataInstanceId);
            if (extraDataPmBrick != null)
            {
                MotorRunningAttribute = extraDataPmBrick.parameterManagerPort.GetAttribute(MotorRunningParamPath);
                if (MotorRunningAttribute != null)
                {
                    MotorRunningAttribute.ValueChanged += MotorRunningChanged;
                    _runningState = MotorRunningAttribute.AsBoolean();
                }
            }

            return _runningState;
        }

        private void MotorRunningChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                // The boolean is read from the changed attribute passed in, not from
                // MotorRunningAttribute.
                var infoEvent = new EventInfo(panelId) { InfoId = "MotorRunning", Value = attribute.AsBoolean() };
                NotifyHMIEventOccured(new UiEventMessage[] { infoEvent });
            }
        }

        private void UpdateParamModel()
        {
            if (_guiManager != null)
            {
                var panelData = _guiManager.GetPanelData(AlarmSettingsPanel);
                if (panelData != null)
                {
                    // Forwarding happens only when the panel's presenter is the grid presenter;
                    // otherwise the request is silently ignored.
                    if (panelData.Presenter is AlarmGrpSettingsGridBusinessPresenter alarmGrpSettingsGridBusinessPresenter)
                    {
                        alarmGrpSettingsGridBusinessPresenter.UpdateParamModel();
                    }
                }
            }
        }

        private void UpdateGridTable(string infoId, AlarmGrpSetting value)
        {
            if (_guiManager != null)
            {
                var panelData = _guiManager.GetPanelData(AlarmSettingsPanel);
                if (panelData != null)
                {
                    if (panelData.Presenter is AlarmGrpSettingsGridBusinessPresenter alarmGrpSettingsGridBusinessPresenter)
                    {
                        alarmGrpSettingsGridBusinessPresenter.UpdateGridData(value);
                    }
                }
            }
        }
    }
}
