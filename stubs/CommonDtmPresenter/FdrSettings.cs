// Stand-in for the common DTM presenters' FDR settings panels: the push and restore of the drive's configuration on its FDR server.
using System.Linq;
using FMP.FileTransfert;
using GUIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes.Enum;
using RENLAVO.SysDev.Architecture;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonDtmPresenter.Ethernet.Settings
{
    /// <summary>
    /// An FDR (fast device replacement) panel: GetInfo "PushRestoreAlwaysEnabled" tells whether the push and restore
    /// buttons stay enabled; a PerformAction "PushConfiguration" or "RestoreConfiguration" waits for the drive to end
    /// the action (CheckFdrActionCompletion, at most three checks) and answers whether it succeeded (_fdrActionResult)
    /// with the drive's status or error text (_fdrStatusOrError).
    /// </summary>
    public abstract partial class FDRBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        private const int CompletionChecks = 3;
        private const string SystemDevicePath = "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string DriveDevicePath = "#DEV#Drive#DeviceModule.DD.Device";

        /// <summary>The drive's parameters manager.</summary>
        protected IParametersManagerPort _devicePm;

        protected IDeviceBrick systemDevice;

        protected IDeviceBrick driveDevice;

        /// <summary>Whether the last action that ended succeeded.</summary>
        protected bool _fdrActionResult;

        /// <summary>The drive's status or error text of the last action.</summary>
        protected string _fdrStatusOrError;

        public override bool InitializePresenter(string id)
        {
            bool initialized = base.InitializePresenter(id);
            systemDevice = kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + SystemDevicePath);
            driveDevice = kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + DriveDevicePath);
            _devicePm = driveDevice?.ParametersManager;
            return initialized && _devicePm != null;
        }

        /// <summary>The push and restore buttons stay enabled.</summary>
        public virtual bool GetPushRestoreButtonState()
        {
            return true;
        }

        /// <summary>True once the drive has ended the action; _fdrActionResult and _fdrStatusOrError then tell how.</summary>
        protected abstract bool CheckFdrActionCompletion();

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            var action = request as PerformActionRqst;
            if (action == null) return base.TreatCurrentRequest(request);
            var response = new PerformActionRspExt(panelId) { ActionId = action.ActionId };
            if (action.ActionId == "PushConfiguration" || action.ActionId == "RestoreConfiguration")
            {
                _fdrStatusOrError = null;
                bool ended = Enumerable.Range(0, CompletionChecks).Any(check => CheckFdrActionCompletion());
                response.Success = ended && _fdrActionResult;
                response.Result = _fdrStatusOrError;
            }
            return response;
        }

        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            if (infoId == "PushRestoreAlwaysEnabled")
            {
                return new GetInfoRsp(panelId) { InfoId = infoId, Value = GetPushRestoreButtonState() };
            }
            return base.GetInfoIdValue(infoId);
        }
    }

    /// <summary>
    /// The FDR panel of an option board: the action's status is the first word (high byte first) of the board's FDR
    /// diagnostic file (GetFilePath) on the drive; 2 ends it with success, 7 with the error that FDS1 names. The DHCP
    /// parameter and the configuration of the board's FDR settings are the panel's own.
    /// </summary>
    public abstract partial class FDROptionBusinessPresenter : FDRBusinessPresenter
    {
        protected abstract string GetDhcpParameterId();

        protected abstract string GetFilePath();

        protected abstract string GetConfigurationName();

        protected override bool CheckFdrActionCompletion()
        {
            var upload = new FileTransferArgs { FileOpenMode = "r", FilePath = GetFilePath() };
            object[] result = driveDevice?.ProtocolsManager?.ExecuteCommunicationService("UploadFile", new object[] { upload });
            byte[] file = result != null && result.Length > 1 && result[0] is bool && (bool)result[0] ? result[1] as byte[] : null;
            if (file == null || file.Length < 2) return false;
            int status = (file[0] << 8) | file[1];
            _fdrActionResult = status == 2;
            if (status == 7)
            {
                var statusAttribute = _devicePm.GetAttribute("MDL#DeviceParameters|CFG#RAM|PRM#FDS1|ATB#Value") as IEnumerableAttribute;
                _fdrStatusOrError = statusAttribute?.GetDisplayedValueFromCode(status.ToString());
            }
            return status == 2 || status == 7;
        }
    }

    /// <summary>The FDR panel of the drive's embedded Ethernet: its completion check is the panel's own.</summary>
    public abstract partial class FDRAdvancedBusinessPresenter : FDRBusinessPresenter
    {
    }
}
