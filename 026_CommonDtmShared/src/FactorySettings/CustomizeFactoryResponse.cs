/*
 * Carries a factory-settings result back to a panel as a serializable UI response holding an error
 * message, a success flag and a dialog message type. These fields are written and read through the
 * base class's serialization hooks.
 */
using System;
using System.Runtime.Serialization;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UIBaseMessages;

namespace CommonDtmShared.FactorySettings
{
    [Serializable]
    public class CustomizeFactoryResponse : UIDtmResponseMessage
    {
        public string errorMessage;
        public bool result;
        public CommonEnums.DialogMessageType dialogMessageType;

        protected CustomizeFactoryResponse(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public CustomizeFactoryResponse(string panelId)
            : base(panelId)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("errorMessage", errorMessage);
            info.AddValue("result", result);
            info.AddValue("dialogMessageType", dialogMessageType);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Keys must match those written in BuildSerializedSpecificData; the enum is read back
            // as an Int32 and cast.
            errorMessage = info.GetString("errorMessage");
            result = info.GetBoolean("result");
            dialogMessageType = (CommonEnums.DialogMessageType)info.GetInt32("dialogMessageType");
        }        
    }
}
