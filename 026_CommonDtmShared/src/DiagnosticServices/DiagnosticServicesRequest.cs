/*
 * Request message that carries a password string, written to and read from serialization data
 * under the key "currentPassword".
 */
using System;
using System.Text;
using UIMessagesLibrary.UIBaseMessages;
using System.Runtime.Serialization;

namespace CommonDtmShared.DiagnosticServices
{
    [Serializable]
    public class DiagnosticServicesRequest : UIDtmRequestMessage
    {
        public String currentPassword;
        public DiagnosticServicesRequest(String panelId) : base(panelId){}

        /// <summary>
        /// Deserialization constructor, which passes the data on to the base class.
        /// </summary>
        protected DiagnosticServicesRequest(SerializationInfo info, StreamingContext context) : base(info, context){ }

        protected override void BuildSerializedSpecificData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("currentPassword", currentPassword);
        }

        /// <summary>
        /// Must read the same key that BuildSerializedSpecificData writes, because a missing key
        /// makes GetString throw SerializationException.
        /// </summary>
        protected override void UnbuildSerializedSpecificData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            currentPassword = info.GetString("currentPassword");
        }
    }
}
