/*
 * Carries a password removal between a UI panel and the DTM. The request holds the current
 * password; the response returns an error code and a status flag. Each class writes its fields in
 * the base message's build hook, under keys equal to the field names, and reads them back in the
 * unbuild hook, so the keys on both sides must match. The protected SerializationInfo constructor
 * is the deserialization entry point and passes everything to the base.
 */
using System;

using UIMessagesLibrary.UIBaseMessages;

using System.Runtime.Serialization;

namespace CommonDtmShared.Protection
{
	[Serializable]
	public class RemovePasswordRequest : UIDtmRequestMessage
	{
		public string currentPassword;

		protected RemovePasswordRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region Constructor

		public RemovePasswordRequest(String panelId) : base(panelId)
		{
		}
		#endregion

		#region Build / unbuild data
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("currentPassword", currentPassword);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			currentPassword = info.GetString("currentPassword");
		}
		#endregion
	}

	[Serializable]
	public class RemovePasswordResponse : UIDtmResponseMessage
	{
		public int error;
		public bool status;

		protected RemovePasswordResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region Constructor

		public RemovePasswordResponse(String panelId) : base(panelId)
		{
		}
		#endregion

		#region Build / unbuild data
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("error", error);
			info.AddValue("status", status);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			error = info.GetInt32("error");
			status = info.GetBoolean("status");
		}
		#endregion
	}
}
