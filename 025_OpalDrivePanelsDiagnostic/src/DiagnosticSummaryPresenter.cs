using System.Collections.Generic;
using HMIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using cv = OpalDriveCommon.DiagnosticsSummaryCommon;

namespace OpalDrivePanels.Diagnostic
{
    /// <summary>
    /// HMI presenter of the diagnostics summary: shows the summary the business presenter pushes on every change.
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
