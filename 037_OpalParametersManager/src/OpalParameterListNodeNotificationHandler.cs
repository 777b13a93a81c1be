/*
 * Sets up one-time notification messages for two parameter-list nodes whose names come from
 * resources, and decides when each may appear. The constructor fills the dictionary, and the base
 * class reads it through MessageDictionary. A message shows only when the base check passes, the
 * node is one of those two, and the device brick reports the validator service as registered. Any
 * other node never shows a message from this handler.
 */
using CommonDtmComponent.Handlers;
using CommonDtmInterfaces;
using CommonDtmShared.ParameterList;
using System.Collections.Generic;

namespace OpalParametersManager
{
    public class OpalParameterListNodeNotificationHandler : SelectedNodeNotificationHandler
    {
        /// <summary>
        /// The header node name is read from resources once for the type. The check below reads the
        /// same resource again, so the two must stay equal.
        /// </summary>
        private static readonly string DpacHeaderNodeName = Properties.Resources.DpacNode;

        private const string DpacModuleValidaterServiceName = "DpacModuleValidaterService";

        private readonly Dictionary<string, NodeNotificationMessageModel> _messageDictionary;

        protected override Dictionary<string, NodeNotificationMessageModel> MessageDictionary { get { return _messageDictionary; } }


        public OpalParameterListNodeNotificationHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
            _messageDictionary = new Dictionary<string, NodeNotificationMessageModel>();
            InitializeMessages();
        }

        /// <summary>
        /// For example, if the base check passes for the profile node but the service is absent, no
        /// message is shown. Any other node returns false whatever the base check says.
        /// </summary>
        protected override bool ShouldShowMessage(string nodeValue, NodeNotificationMessageModel messageModel)
        {
            bool showMessage = false;
            if (base.ShouldShowMessage(nodeValue, messageModel))
            {
                if (nodeValue == Properties.Resources.DpacNode)
                {
                    showMessage = IsDpacModuleValidatorServiceRegistered();
                }
                else if (nodeValue == Properties.Resources.DpacProfileNode)
                {
                    showMessage = IsDpacModuleValidatorServiceRegistered();
                }
                else
                {
                    showMessage = false;
                }
            }

            return showMessage;
        }

        private void InitializeMessages()
        {
            // Both entries are marked to show only once and start as not yet shown. Keys and
            // NodeIds are the same resource strings that ShouldShowMessage compares against.
            _messageDictionary[DpacHeaderNodeName] = new NodeNotificationMessageModel()
            {
                NodeId = DpacHeaderNodeName,
                Message = Properties.Resources.Dpac_Ethernet_Node_Message,
                ShowMessageOnlyOnce = true,
                IsMessageShown = false,
            };

            _messageDictionary[Properties.Resources.DpacProfileNode] = new NodeNotificationMessageModel()
            {
                NodeId = Properties.Resources.DpacProfileNode,
                Message = Properties.Resources.Dpac_IOProfile_Node_Message,
                ShowMessageOnlyOnce = true,
                IsMessageShown = false,
            };
        }

        private bool IsDpacModuleValidatorServiceRegistered()
        {
            bool isServiceRegistered = false;
            try
            {
                // Any failure here returns false, including a manager that is not an IBaseHandler,
                // a missing device brick, or an error from the service lookup, so the message is
                // hidden.
                isServiceRegistered = (BaseHandlerManager as IBaseHandler).GetDtmDeviceBrick().SynchronousServiceExists(DpacModuleValidaterServiceName);
            }
            catch
            {
            }

            return isServiceRegistered;
        }
    }
}
