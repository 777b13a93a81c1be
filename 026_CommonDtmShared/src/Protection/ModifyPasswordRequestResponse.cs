/*
 * Carries a password change between a UI panel and the DTM as serializable messages. The request
 * holds the current password, the new one and its repetition. The response returns an error code
 * and a status flag. Each class writes its own fields in the base message's build hook, under keys
 * equal to the field names, and reads them back in the unbuild hook, so the keys must match on
 * both sides. The protected SerializationInfo constructor is the deserialization entry point and
 * passes everything to the base.
 */
using System;

using UIMessagesLibrary.UIBaseMessages;

using System.Runtime.Serialization;

namespace CommonDtmShared.Protection
{
	[Serializable]
	public class ModifyPasswordRequest : UIDtmRequestMessage
	{
		public string currentPassword;
		public string newPassword;
		public string newPasswordAgain;

		protected ModifyPasswordRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region Constructor

		public ModifyPasswordRequest(String panelId) : base(panelId)
		{
		}
		#endregion

		#region Build / unbuild data
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("currentPassword", currentPassword);
			info.AddValue("newPassword", newPassword);
			info.AddValue("newPasswordAgain", newPasswordAgain);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			currentPassword = info.GetString("currentPassword");
			newPassword = info.GetString("newPassword");
			newPasswordAgain = info.GetString("newPasswordAgain");
		}
		#endregion
	}

	[Serializable]
	public class ModifyPasswordResponse : UIDtmResponseMessage
	{
		public int error;
		public bool status;

		protected ModifyPasswordResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region Constructor

		public ModifyPasswordResponse(String panelId) : base(panelId)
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
			// GetInt32 and GetBoolean throw when a key is absent, so a response serialized without
			// these fields cannot be read back.
			error = info.GetInt32("error");
			status = info.GetBoolean("status");
		}
		#endregion
	}
}
