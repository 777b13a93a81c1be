// Stand-in for the common DTM presenters' parameter export panel: what a drive's script generator puts in its export.
using GUIManager.Presenters;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonDtmPresenter.Services.ParameterExport
{
    /// <summary>
    /// The parameter export panel of the drive: GetInfo "IsOptionPresent", "IsEthernetPresent", "ModifiedNode" and
    /// "EmbeddedIONode" ask the drive's presenter which nodes of the parameter list the export takes; PerformAction
    /// "ShowEmbeddedParameterNode" has it show the embedded Ethernet node; UpdateOptionControl tells the panel whether the
    /// option part of the export is offered (event "UpdateOptionControl").
    /// </summary>
    public abstract partial class ParameterExportControlPresenter : BaseBusinessPresenter
    {
        private const string DriveParameters = "#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>The drive's RAM configuration.</summary>
        protected IConfiguration ramConfiguration;

        public override bool InitializePresenter(string id)
        {
            base.InitializePresenter(id);
            ramConfiguration = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DriveParameters)
                ?.GetModel("DeviceParameters")?.GetConfiguration("RAM");
            return ramConfiguration != null;
        }

        protected void UpdateOptionControl(bool enable)
        {
            NotifyHMIEventOccured(new EventInfo(panelId) { InfoId = "UpdateOptionControl", Value = enable });
        }

        public abstract void ShowEmbeddedParameterNode();

        public abstract string GetModifiedNode();

        public abstract bool IsOptionPresent();

        public abstract string GetEmbeddedIONode();

        public abstract bool IsEthernetPresent();

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            var action = request as PerformActionRqst;
            if (action == null) return base.TreatCurrentRequest(request);
            bool known = action.ActionId == "ShowEmbeddedParameterNode";
            if (known) ShowEmbeddedParameterNode();
            return new PerformActionRspExt(panelId) { ActionId = action.ActionId, Success = known };
        }

        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            switch (infoId)
            {
                case "IsOptionPresent": return new GetInfoRsp(panelId) { InfoId = infoId, Value = IsOptionPresent() };
                case "IsEthernetPresent": return new GetInfoRsp(panelId) { InfoId = infoId, Value = IsEthernetPresent() };
                case "ModifiedNode": return new GetInfoRsp(panelId) { InfoId = infoId, Value = GetModifiedNode() };
                case "EmbeddedIONode": return new GetInfoRsp(panelId) { InfoId = infoId, Value = GetEmbeddedIONode() };
                default: return base.GetInfoIdValue(infoId);
            }
        }
    }
}
