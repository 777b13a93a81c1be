// Stand-in for the UI messages library: the serialisable bases of the messages a panel and its presenter exchange.
using System;
using System.Runtime.Serialization;

namespace UIMessagesLibrary.UIBaseMessages
{
    /// <summary>
    /// A message addressed to one panel. It serialises its panel id, then the fields the subclass writes in
    /// BuildSerializedSpecificData; deserialising reads them back through UnbuildSerializedSpecificData.
    /// </summary>
    [Serializable]
    public abstract partial class UIDtmMessage : ISerializable
    {
        protected UIDtmMessage(string panelId)
        {
            PanelId = panelId;
        }

        protected UIDtmMessage(SerializationInfo info, StreamingContext context)
        {
            PanelId = info.GetString("PanelId");
            UnbuildSerializedSpecificData(info, context);
        }

        public string PanelId { get; private set; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PanelId", PanelId);
            BuildSerializedSpecificData(info, context);
        }

        protected virtual void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        protected virtual void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
    }

    /// <summary>A request from a panel to its presenter.</summary>
    [Serializable]
    public abstract partial class UIDtmRequestMessage : UIDtmMessage
    {
        protected UIDtmRequestMessage(string panelId)
            : base(panelId)
        {
        }

        protected UIDtmRequestMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>A presenter's answer to a panel.</summary>
    [Serializable]
    public abstract partial class UIDtmResponseMessage : UIDtmMessage
    {
        protected UIDtmResponseMessage(string panelId)
            : base(panelId)
        {
        }

        protected UIDtmResponseMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
