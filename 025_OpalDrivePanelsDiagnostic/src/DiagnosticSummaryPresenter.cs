using System.Collections.Generic;
using HMIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using cv = OpalDriveCommon.DiagnosticsSummaryCommon;

namespace OpalDrivePanels.Diagnostic
{
    /// <summary>
    /// HMI presenter of the diagnostics summary: asks the business presenter for information and shows the summary
    /// it pushes on every change.
    /// </summary>
    public class DiagnosticSummaryPresenter : SketchViewBasePresenter
    {
        private readonly DiagnosticsSummary _diagnosticsSummary;

        public DiagnosticSummaryPresenter(string panelId, DiagnosticsSummary panel)
            : base(panelId, panel)
        {
            _diagnosticsSummary = panel;
        }

        /// <summary>
        /// The value of an information, or null when the request gets no GetInfoRsp.
        /// </summary>
        public object SendGetInfoRequest(string infoId)
        {
            UiResponseMessage[] responses = SendRequestsSync(new GetInfoRqst(panelId) { InfoId = infoId });
            GetInfoRsp response = responses != null && responses.Length > 0 ? responses[0] as GetInfoRsp : null;
            return response != null ? response.Value : null;
        }

        /// <summary>
        /// A "DiagnosticsSummaryChange" event carries the whole summary; its rows update the panel.
        /// </summary>
        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            base.SetMessagesFromExternal(eventMessages);
            foreach (UiEventMessage eventMessage in eventMessages)
            {
                if (eventMessage is HMIEventMessage hmiEvent && hmiEvent.EventId == cv.DiagnosticsSummaryChange)
                {
                    _diagnosticsSummary.UpdateUiControls(hmiEvent.EventData as List<cv.DiagonsticInfo>);
                }
            }
        }
    }
}
