using DiagnosticPanel.Panels;
using DiagnosticCommon;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.BaseClassContainer;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalDrivePanels.Diagnostic
{
    /// <summary>
    /// Presenter class of CurrentStatusFaults Panel.
    /// </summary>
    public class CurrentStatusFaultPresenter : BaseNotificationPanelPresenter
    {
        private CurrentStatusFaultPanel currentStatusFaultPanel;

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentStatusFaultPresenter"/> class.
        /// </summary>
        /// <param name="panelId">The panel id.</param>
        /// <param name="panelContainer">The panel container.</param>
        public CurrentStatusFaultPresenter(string panelId, PanelContainer panelContainer) : base(panelId, panelContainer)
        {
            // Null when the container is not a CurrentStatusFaultPanel; SetMessagesFromExternal
            // then throws on the first matching fault.
            currentStatusFaultPanel = panelContainer as CurrentStatusFaultPanel;
        }

        /// <summary>
        /// Sets the messages from external.
        /// </summary>
        /// <param name="eventMessages">The event messages.</param>
        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            base.SetMessagesFromExternal(eventMessages);

            // Every matching message is applied in order, and each one clears the panel first, so
            // only the last fault in the batch stays visible.
            for (ushort n = 0; n < eventMessages.Length; n++)
            {
                // Only "NewNotification" events that carry a FaultInfo reach the panel; other
                // messages are left to the base class.
                if (eventMessages[n] is EventInfo eInfo && eInfo.InfoId == "NewNotification" && eInfo.Value != null && eInfo.Value is DiagnosticCommon.FaultInfo faultInfo)
                {
                    currentStatusFaultPanel.AddFaultControl(faultInfo);
                }
            }
        }
    }
}
