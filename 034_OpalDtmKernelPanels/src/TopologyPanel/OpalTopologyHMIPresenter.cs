using System.Collections.Generic;
using System.Linq;
using UIMessagesLibrary.UISpecificMessages;
using GUILibraryInterfaces.BaseClassContainer;
using HMIDeviceLibrary.TopologyPanel;
using KernelInterfaces.Techno;

namespace OpalDtmKernelPanels.TopologyPanel
{
    /// <summary>
    /// Provides methods used from Topology Panel MSBuilder. These methods are 
    /// used to communicate to other HMI agents which are outside the scope 
    /// of Composite Presenter 
    /// </summary>
    public class OpalTopologyHMIPresenter : TopologyHMIPresenter
    {
        private const string REFERENCE_FILTERING_CONTENT = "referenceFilteringContent";
        private const string SEND_PREVIOUS_SELECTION = "SEND_PREVIOUS_SELECTION";
        private const string COMBO_OPTION_BOARD1 = "comboBoxOptionBoard1";
        private const string COMBO_OPTION_BOARD2 = "comboBoxOptionBoard2";
        private const string COMBO_OPTION_BOARD3 = "comboBoxOptionBoard3";

        private readonly OpalTopology _OpalTopologyPanel;
        /// <summary>
        /// Constructor
        /// </summary>      
        public OpalTopologyHMIPresenter(string panelId, OpalTopology _OpalTopologyPanel)
            : base(panelId, _OpalTopologyPanel)
        {
            this._OpalTopologyPanel = _OpalTopologyPanel;
        }

        /// <summary>
        /// Event to be invoked to send the events to Composite
        /// </summary>
        /// <param name="eventMessages"></param>
        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            // A null or empty array is ignored entirely and is not passed to the base class.
            if (eventMessages != null && eventMessages.Length > 0)
            {
                for (int counter = 0; counter < eventMessages.Length; counter++)
                {
                    // Only EventInfo messages are handled here; every message, including these, is
                    // still forwarded to the base afterwards.
                    if (eventMessages[counter] is EventInfo)
                    {
                        EventInfo setInfoEvt = (EventInfo)eventMessages[counter];
                        SetEventInfoIdValue(setInfoEvt.InfoId, setInfoEvt.Value);

                    }
                }
                base.SetMessagesFromExternal(eventMessages);
            }
        }

        /// <summary>
        /// Event to be invoked to send the set event to Composite
        /// </summary>
        /// <param name="infoId"></param>
        /// <param name="value"></param>
        private void SetEventInfoIdValue(string infoId, object value)
        {
            switch (infoId)
            {
                // request to get the reference devices while filtering
                case (REFERENCE_FILTERING_CONTENT):
                    // A null value throws here, because ToString is called on it.
                    _OpalTopologyPanel.BuildReferenceFilteringObjects(value.ToString());
                    break;
                case (COMBO_OPTION_BOARD1):
                case(COMBO_OPTION_BOARD2):
                case(COMBO_OPTION_BOARD3):
                    // Values that are not a List of strings are dropped without notice.
                    List<string> optionBoardItems = value as List<string>;
                    if (optionBoardItems != null)
                    {
                        _OpalTopologyPanel.ChangeComboItems(infoId, optionBoardItems);
                    }
                    break;
                // Unknown ids are left for the base class to handle.
                default:
                    break;
            }
        }

        #region Methods for Subscribed SetInfoId

        public object SendSetInfoRequest(string infoId, object arguments)
        {
            object lsetInfoResponse = null;
            SetInfoRqst sendSetInfo = new SetInfoRqst(panelId);
            sendSetInfo.InfoId = infoId;
            // A null argument leaves Value at whatever SetInfoRqst sets by default.
            if (arguments != null)
            {
                sendSetInfo.Value = arguments;
            }

            //makes a request call it Synchronous to the PanelServiceProvider
            UiResponseMessage[] setResponse = base.SendRequestsSync(new UiRequestMessage[] { sendSetInfo });
            if (setResponse != null && setResponse.Length > 0)
            {
                if (setResponse[0] is SetInfoRsp)
                {
                    // Returns the Success flag boxed as an object, or null when there is no
                    // SetInfoRsp response.
                    lsetInfoResponse = ((SetInfoRsp)setResponse[0]).Success;
                }
            }
            return lsetInfoResponse;

        }

        public object SendGetInfoRequest(string infoId)
        {
            GetInfoRqst sendGetInfo = new GetInfoRqst(panelId);
            sendGetInfo.InfoId = infoId;

            //makes a request call it Synchronous to the PanelServiceProvider
            UiResponseMessage[] setResponse = base.SendRequestsSync(new UiRequestMessage[] { sendGetInfo });
            if (setResponse != null && setResponse.Length > 0)
            {
                //GetInfo Response available
                return ((GetInfoRsp)setResponse[0]).Value;
            }
            // Null means no response arrived, and cannot be told apart from a response whose value
            // is null.
            return null;

        }
        #endregion
    }
}
