using HMIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using GUILibraryInterfaces.BaseClassContainer;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalSketchViewHMI.MotorControl
{
    /// <summary>
    /// Every request names this panel through panelId so the Kernel can tell which screen it comes
    /// from.
    /// </summary>
    public class MotorControlHMIPresenter : SketchViewBasePresenter
    {
        private MotorControlPanel _motorControlPanel;

        public MotorControlHMIPresenter(string panelID, MotorControlPanel panel)
            : base(panelID, panel)
        {
            this._motorControlPanel = panel;
        }

        /// <summary>
        /// Left empty: the requests in this presenter go through SendRequestsSync, so no
        /// asynchronous reply has to be handled here.
        /// </summary>
        protected override void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages)
        {
        }

        /// <summary>
        /// Send a request for an information to the Kernel
        /// </summary>
        /// <param name="infoId">The id of the information</param>
        /// <returns>The value of the information, or null</returns>
        public virtual object SendGetInfoRequest(string infoId)
        {
            // A null or empty id sends no request and returns null, so null stands for both an
            // invalid id and a missing reply.
            if (!string.IsNullOrEmpty(infoId))
            {
                GetInfoRqst rqst = new GetInfoRqst(this.panelId) { InfoId = infoId };
                var responses = base.SendRequestsSync(new UiRequestMessage[] { rqst });
                if ((responses != null) && (responses.Length > 0))
                {
                    // Only the first reply is read; a reply of another type is treated as no
                    // usable answer and the method returns null.
                    GetInfoRsp rsp = responses[0] as GetInfoRsp;
                    if (rsp != null)
                    {
                        return rsp.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Send an actionRqst to the Kernel
        /// </summary>
        /// <param name="actionId">The id of the action</param>
        /// <param name="arguments">The arguments to perform the action</param>
        /// <returns>A different object depending on the action</returns>
        public virtual object SendPerformActionRequest(string actionId, object arguments)
        {
            if (!string.IsNullOrEmpty(actionId))
            {
                PerformActionRqst rqst = new PerformActionRqst(this.panelId) { ActionId = actionId, Arguments = arguments };
                var responses = base.SendRequestsSync(new UiRequestMessage[] { rqst });
                if ((responses != null) && (responses.Length > 0))
                {
                    // The reply must be a PerformActionRspExt; any other reply type, a null array
                    // or an empty array all give null.
                    PerformActionRspExt rsp = responses[0] as PerformActionRspExt;
                    if (rsp != null)
                    {
                        return rsp.Result;
                    }
                }
            }
            return null;
        }
    }
}
