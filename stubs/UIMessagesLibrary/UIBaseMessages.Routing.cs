// Stand-in for the UI messages library: the base messages as the kernel routes them (requests, responses, events).
using KernelInterfaces.Techno;

namespace UIMessagesLibrary.UIBaseMessages
{
    public abstract partial class UIDtmRequestMessage : UiRequestMessage
    {
    }

    public abstract partial class UIDtmResponseMessage : UiResponseMessage
    {
    }

    /// <summary>An event from a presenter to the panels of one panel id.</summary>
    public abstract partial class UIDtmEventMessage : UIDtmMessage, UiEventMessage
    {
        protected UIDtmEventMessage(string panelId)
            : base(panelId)
        {
        }
    }
}
