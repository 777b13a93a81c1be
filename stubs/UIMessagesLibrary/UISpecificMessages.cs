// Stand-in for the UI messages library's specific messages: get, set and perform requests, their answers, and events.
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>Asks the presenter for the value of an information; arguments are optional.</summary>
    public partial class GetInfoRqst : UIDtmRequestMessage
    {
        public GetInfoRqst(string panelId)
            : base(panelId)
        {
        }

        public string InfoId { get; set; }

        public object[] arguments { get; set; }
    }

    /// <summary>The value of an information.</summary>
    public partial class GetInfoRsp : UIDtmResponseMessage
    {
        public GetInfoRsp(string panelId)
            : base(panelId)
        {
        }

        public string InfoId { get; set; }

        public object Value { get; set; }
    }

    /// <summary>Gives the presenter a new value for an information.</summary>
    public partial class SetInfoRqst : UIDtmRequestMessage
    {
        public SetInfoRqst(string panelId)
            : base(panelId)
        {
        }

        public string InfoId { get; set; }

        public object Value { get; set; }
    }

    /// <summary>Whether the presenter took the new value.</summary>
    public partial class SetInfoRsp : UIDtmResponseMessage
    {
        public SetInfoRsp(string panelId)
            : base(panelId)
        {
        }

        public string InfoId { get; set; }

        public bool Success { get; set; }
    }

    /// <summary>Asks the presenter to perform an action with its arguments.</summary>
    public partial class PerformActionRqst : UIDtmRequestMessage
    {
        public PerformActionRqst(string panelId)
            : base(panelId)
        {
        }

        public string ActionId { get; set; }

        public object Arguments { get; set; }
    }

    /// <summary>Whether the action succeeded.</summary>
    public partial class PerformActionRsp : UIDtmResponseMessage
    {
        public PerformActionRsp(string panelId)
            : base(panelId)
        {
        }

        public bool Success { get; set; }
    }

    /// <summary>Whether the action succeeded, with the action's result.</summary>
    public partial class PerformActionRspExt : PerformActionRsp
    {
        public PerformActionRspExt(string panelId)
            : base(panelId)
        {
        }

        public string ActionId { get; set; }

        public object Result { get; set; }
    }

    /// <summary>A new value of an information, pushed by the presenter.</summary>
    public partial class EventInfo : UIDtmEventMessage
    {
        public EventInfo(string panelId)
            : base(panelId)
        {
        }

        public string InfoId { get; set; }

        public object Value { get; set; }
    }

    /// <summary>A named event with its data, pushed by the presenter.</summary>
    public partial class HMIEventMessage : UIDtmEventMessage
    {
        public HMIEventMessage(string panelId, string eventId, object eventData)
            : base(panelId)
        {
            EventId = eventId;
            EventData = eventData;
        }

        public string EventId { get; private set; }

        public object EventData { get; private set; }
    }
}
