// Stand-in for the GUI library's presenters: the HMI side of a panel, joined to the GUI manager that routes its requests.
using GUILibraryInterfaces.BaseClassContainer;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace GUILibraryInterfaces.UIPresenter
{
    /// <summary>
    /// What joins the two sides of a panel (the GUI manager): the HMI presenter's requests go to the business presenter
    /// registered for the panel id, the business presenter's events go to the HMI presenters of that panel id.
    /// </summary>
    public interface IPanelMessageRouter
    {
        UiResponseMessage[] TreatRequests(string panelId, UiRequestMessage[] requests);

        void NotifyHMIEventOccured(string panelId, UiEventMessage[] eventMessages);
    }

    /// <summary>
    /// The HMI side of a panel: it sends the panel's requests to the business presenter of its panel id and receives
    /// that presenter's events (SetMessagesFromExternal).
    /// </summary>
    public abstract partial class HMIPresenter
    {
        protected string panelId;

        protected HMIPresenter(string panelId, PanelContainer panelContainer)
        {
            this.panelId = panelId;
            PanelContainer = panelContainer;
        }

        /// <summary>The panel this presenter serves.</summary>
        public PanelContainer PanelContainer { get; private set; }

        /// <summary>Set by the GUI manager when it opens the panel; without it no request reaches a business presenter.</summary>
        public IPanelMessageRouter MessageRouter { get; set; }

        /// <summary>Sends the requests to the business presenter and waits for its answers, one per request (null without a router).</summary>
        public UiResponseMessage[] SendRequestsSync(params UiRequestMessage[] requests)
        {
            return MessageRouter != null ? MessageRouter.TreatRequests(panelId, requests) : null;
        }

        /// <summary>The value of an information, from the business presenter; null when it gives none.</summary>
        public object SendGetInfoRequest(string infoId)
        {
            UiResponseMessage[] responses = SendRequestsSync(new GetInfoRqst(panelId) { InfoId = infoId });
            GetInfoRsp response = responses != null && responses.Length > 0 ? responses[0] as GetInfoRsp : null;
            return response != null ? response.Value : null;
        }

        /// <summary>Answers of requests sent without waiting.</summary>
        protected virtual void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages)
        {
        }

        /// <summary>Events of the business presenter for this panel.</summary>
        public virtual void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
        }
    }

    /// <summary>
    /// The business presenter of a dialog: the dialog's requests (external requests) come through
    /// TreatCurrentExternalRequest.
    /// </summary>
    public abstract partial class PSDialogBoxGenericPresenter : GUIManager.Presenters.BaseBusinessPresenter
    {
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            return TreatCurrentExternalRequest(request);
        }

        public virtual UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }
    }
}

namespace GUILibraryInterfaces.UIPresenter
{
    /// <summary>The business presenter of a functional panel (a tab of the device view, such as the information panel).</summary>
    public abstract partial class FunctionalBusinessPresenter : GUIManager.Presenters.BaseBusinessPresenter
    {
    }
}
