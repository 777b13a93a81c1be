/*
 * Carries a password write between a UI panel and the DTM: the request holds the password and the
 * response a status flag. Each class stores its one field in the base message's build hook, under
 * a key equal to the field name, and restores it in the unbuild hook. The protected
 * SerializationInfo constructor is the deserialization entry point and passes everything to the
 * base, so the keys must stay identical on both sides.
 */
using System;

using UIMessagesLibrary.UIBaseMessages;

using System.Runtime.Serialization;

namespace CommonDtmShared.Protection
{
	[Serializable]
	public class WritePasswordRequest : UIDtmRequestMessage
	{
		public string password;

		protected WritePasswordRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region Constructor

		public WritePasswordRequest(String panelId) : base(panelId)
		{
		}
		#endregion

		#region Build / unbuild data
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("password", password);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			password = info.GetString("password");
		}
		#endregion
	}

	[Serializable]
	public class WritePasswordResponse : UIDtmResponseMessage
	{
		public bool status;

		protected WritePasswordResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#region Constructor

		public WritePasswordResponse(String panelId) : base(panelId)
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
