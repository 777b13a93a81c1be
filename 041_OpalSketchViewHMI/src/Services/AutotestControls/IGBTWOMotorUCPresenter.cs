/*
 * Links an IGBT-without-motor test panel to the messaging layer: it fetches single info values and
 * launches a test through synchronous requests sent by the base presenter. It also passes
 * "SetTestStatus" events to the panel's test-button status after the base class has handled the
 * batch.
 */
using HMIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using OpalSketchViewCommon;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalSketchViewHMI.Services.AutotestControls
{
    public class IgbtWoMotorUCPresenter : SketchViewBasePresenter
    {
        private readonly IGBTWithoutMotorUC _igbtWoMotorTestControl;
        public IgbtWoMotorUCPresenter(string panelId, IGBTWithoutMotorUC panelContainer) : base(panelId, panelContainer)
        {
            _igbtWoMotorTestControl = panelContainer;
        }
        #region Business

        /// <summary>
        /// Returns null when the id is null or empty, when no response comes back, or when the
        /// first response is not a GetInfoRsp. Only the first response is ever read.
        /// </summary>
        public virtual object SendGetInfoRequest(string infoId)
        {
            if (!string.IsNullOrEmpty(infoId))
            {
                var rqst = new GetInfoRqst(panelId) { InfoId = infoId };
                var rsps = SendRequestsSync(new UiRequestMessage[] { rqst });
                if (rsps != null && rsps.Length > 0)
                {
                    if (rsps[0] is GetInfoRsp rsp)
                    {
                        return rsp.Value;
                    }
                }
            }
            return null;
        }

        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            if (eventMessages != null && eventMessages.Length > 0)
            {
                // The base presenter sees the whole batch before any panel-specific forwarding. A
                // null or empty batch reaches neither.
                base.SetMessagesFromExternal(eventMessages);
                for (uint i = 0; i < eventMessages.Length; i++)
                {
                    if (eventMessages[i] is EventInfo eventInfo)
                    {
                        // The control is null-checked because it is whatever the constructor was
                        // given.
                        if (eventInfo.InfoId == "SetTestStatus" && _igbtWoMotorTestControl != null)
                            _igbtWoMotorTestControl.SetTestButtonStatus(eventInfo.InfoId, eventInfo.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Always returns a two-slot array: slot 0 holds the response's Success value and slot 1
        /// holds Result as DiagnosticsInfo. Slot 1 is null when Result is another type. Both slots
        /// stay null if the first response is missing or is not a PerformActionRspExt, so callers
        /// must check before casting.
        /// </summary>
        public object[] ExecuteAction(IgbtWoMotorTestsInfo infos)
        {
            var res = new object[2];
            var rqst = new PerformActionRqst(panelId) { ActionId = "LaunchTestAction", Arguments = infos };
            var rsps = SendRequestsSync(new UiRequestMessage[] { rqst });
            if (rsps != null && rsps.Length > 0)
            {
                if (rsps[0] is PerformActionRspExt rsp)
                {
                    res[0] = rsp.Success;
                    res[1] = rsp.Result as DiagnosticsInfo;
                }
            }
            return res;
        }
        #endregion Business
    }
    }
