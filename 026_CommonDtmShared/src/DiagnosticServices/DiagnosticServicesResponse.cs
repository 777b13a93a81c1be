/*
 * Response message that carries an error string and a status flag, stored in serialization data
 * under the keys "error" and "status".
 */
using System;
using System.Text;
using UIMessagesLibrary.UIBaseMessages;
using System.Runtime.Serialization;

namespace CommonDtmShared.DiagnosticServices
{
    [Serializable]
    public class DiagnosticServicesResponse : UIDtmResponseMessage
    {
        public string error;
        public bool status;

        public DiagnosticServicesResponse(String panelId) : base(panelId){}

        /// <summary>
        /// Deserialization constructor, which passes the data on to the base class.
        /// </summary>
        protected DiagnosticServicesResponse(SerializationInfo info, StreamingContext context):base(info, context){ }

        protected override void BuildSerializedSpecificData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("error", error);
            info.AddValue("status", status);
        }

        protected override void UnbuildSerializedSpecificData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The keys and types must match those written in BuildSerializedSpecificData, because
            // a missing key throws SerializationException.
            error = info.GetString("error");
            status = info.GetBoolean("status");
        }
    }
}
