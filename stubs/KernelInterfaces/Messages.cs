// Stand-in for the kernel interfaces' panel messages: what a panel asks of its business presenter, the answer, and an event pushed back.
namespace KernelInterfaces.Techno
{
    /// <summary>A request from a panel to the business presenter of its panel id (UIDtmRequestMessage and its kinds).</summary>
    public interface UiRequestMessage
    {
        string PanelId { get; }
    }

    /// <summary>A business presenter's answer to a request (UIDtmResponseMessage and its kinds).</summary>
    public interface UiResponseMessage
    {
        string PanelId { get; }
    }

    /// <summary>An event a business presenter pushes to the panels of its panel id (UIDtmEventMessage and its kinds).</summary>
    public interface UiEventMessage
    {
        string PanelId { get; }
    }
}
