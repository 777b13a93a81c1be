// Stand-in for the notice that the framework's node notification handler shows for a parameter list node (its
// handler's signature names it, so it stands beside the handler, outside the parts).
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
