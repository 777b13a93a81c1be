/*
 * Defines the serializable request and response for a protection-level exchange between a UI panel
 * and the DTM: the request carries one string and the response one status flag. Both store their
 * field through the base message's build hook, under a key equal to the field name, and restore it
 * in the unbuild hook. The protected SerializationInfo constructor is the deserialization entry
 * point and is handed to the base. Renaming a key on only one side breaks reading messages written
 * with the old key.
 */
using System;

using UIMessagesLibrary.UIBaseMessages;

using System.Runtime.Serialization;

namespace CommonDtmShared.Protection
{
	[Serializable]
	public class ProtectionLevelRequest : UIDtmRequestMessage
	{
		public string protectionLevelRequest;

		protected ProtectionLevelRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region Constructor

		public ProtectionLevelRequest(String panelId) : base(panelId)
		{
		}
		#endregion

		#region Build / unbuild data
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("protectionLevelRequest", protectionLevelRequest);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			protectionLevelRequest = info.GetString("protectionLevelRequest");
		}
		#endregion
	}

	[Serializable]
	public class ProtectionLevelResponse : UIDtmResponseMessage
	{
		public bool status;

		protected ProtectionLevelResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region Constructor

		public ProtectionLevelResponse(String panelId) : base(panelId)
		{
		}
		#endregion

		#region Build / unbuild data
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("status", status);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			status = info.GetBoolean("status");
		}
		#endregion
	}
}
