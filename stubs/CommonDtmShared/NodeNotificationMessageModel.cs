// Stand-in for the notice of a parameter list node that the framework's node notification handler takes.
namespace CommonDtmShared.ParameterList
{
    /// <summary>A notice for a node of the parameter list.</summary>
    public class NodeNotificationMessageModel
    {
        public string NodeId { get; set; }
        public string Message { get; set; }
        public bool ShowMessageOnlyOnce { get; set; }
        public bool IsMessageShown { get; set; }
    }
}
