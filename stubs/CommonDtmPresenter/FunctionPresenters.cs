// Stand-in for the common DTM presenters of the drive's functional panels: firmware update launcher, multi-configuration settings, personalisation.
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonDtmPresenter
{
    /// <summary>The device whose functional panels these presenters serve: the drive device of the kernel's domain.</summary>
    internal static class FunctionalPanelDevice
    {
        public const string DriveDevice = "#DEV#Drive#DeviceModule.DD.Device";

        public static DeviceBrick Drive(IKernel kernel)
        {
            return kernel?.ElementsProvider.GetElement(kernel.DomainId + DriveDevice) as DeviceBrick;
        }
    }
}

namespace CommonDtmPresenter.FirmwareUpdate
{
    /// <summary>The firmware update launcher's presenter: it offers the update when the drive's working protocol supports it.</summary>
    public abstract partial class FirmwareUpdateLauncherPresenter : FunctionalBusinessPresenter
    {
        protected DeviceBrick _deviceBrick;

        public override bool InitializePresenter(string id)
        {
            _deviceBrick = FunctionalPanelDevice.Drive(kernel);
            return base.InitializePresenter(id);
        }

        protected abstract bool IsProtocolSupportsFirmwareUpdate();

        /// <summary>"IsProtocolSupportsFirmwareUpdate": whether the update can be launched over the drive's protocol.</summary>
        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            if (infoId != "IsProtocolSupportsFirmwareUpdate") return base.GetInfoIdValue(infoId);
            return new GetInfoRsp(panelId) { InfoId = infoId, Value = IsProtocolSupportsFirmwareUpdate() };
        }
    }
}

namespace CommonDtmPresenter.MultiConfiguration
{
    /// <summary>The multi-configuration settings' presenter: the relays and digital outputs that can switch configurations.</summary>
    public abstract partial class MultiConfigurationSettingPresenter : FunctionalBusinessPresenter
    {
        protected IDeviceBrick _systemDevice;

        public override bool InitializePresenter(string id)
        {
            _systemDevice = FunctionalPanelDevice.Drive(kernel);
            while (_systemDevice?.ParentDevice != null) _systemDevice = _systemDevice.ParentDevice;
            return base.InitializePresenter(id);
        }

        public abstract List<string> GetRelayList();

        /// <summary>"RelayList": the names of the outputs fitted on the drive.</summary>
        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            if (infoId != "RelayList") return base.GetInfoIdValue(infoId);
            return new GetInfoRsp(panelId) { InfoId = infoId, Value = GetRelayList() };
        }
    }
}

namespace CommonDtmPresenter.Personalisation
{
    /// <summary>The personalisation (user sheet, QR code) presenter: the drive's parameters that an HMI node shows.</summary>
    public abstract partial class PersonalisationPresenter : FunctionalBusinessPresenter
    {
        protected DeviceBrick deviceBrick;
        protected IModel deviceModel;

        public override bool InitializePresenter(string id)
        {
            deviceBrick = FunctionalPanelDevice.Drive(kernel);
            deviceModel = deviceBrick?.ParametersManager?.GetModel("DeviceParameters");
            return base.InitializePresenter(id);
        }

        public abstract bool IsParameterDisplayedInHmiNode(IParameter parameter);

        /// <summary>
        /// "IsParameterDisplayedInHmiNode" with the ids of RAM parameters as arguments: the ids of those shown.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            var getInfo = request as GetInfoRqst;
            if (getInfo == null || getInfo.InfoId != "IsParameterDisplayedInHmiNode") return base.TreatCurrentRequest(request);
            var ram = deviceModel?.GetConfiguration("RAM");
            List<string> shown = (getInfo.arguments ?? new object[0]).OfType<string>()
                .Where(parameterId => ram?.GetParameter(parameterId) is IParameter parameter && IsParameterDisplayedInHmiNode(parameter)).ToList();
            return new GetInfoRsp(panelId) { InfoId = getInfo.InfoId, Value = shown };
        }
    }
}
