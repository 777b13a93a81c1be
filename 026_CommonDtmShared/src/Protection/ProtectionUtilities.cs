/*
 * Holds the model paths and drive addresses of the password words and the transfer rights. It also
 * converts passwords between text, a six-byte encoded form and SecureString. Encoding pads a
 * password to six characters and XORs each character's byte with a six-byte key; decoding XORs
 * each byte back into one character.
 */
namespace CommonDtmShared.Protection
{
	using System;
	using System.Runtime.InteropServices;
	using System.Security;

	public class ProtectionUtilities
	{

		public const string CODAPath = "MDL#DeviceParameters|CFG#RAM|PRM#CODA|ATB#Value";
		public const UInt16 CODAAdress = 8051;

		public const string CODBPath = "MDL#DeviceParameters|CFG#RAM|PRM#CODB|ATB#Value";
		public const UInt16 CODBAdress = 8052;

		public const string CODCPath = "MDL#DeviceParameters|CFG#RAM|PRM#CODC|ATB#Value";
		public const UInt16 CODCAdress = 8053;

		public const string UlrPath = "MDL#DeviceParameters|CFG#RAM|PRM#ULR|ATB#Value";
		public const string UlrPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#ULR|ATB#mbAddress";

		public const string DlrPath = "MDL#DeviceParameters|CFG#RAM|PRM#DLR|ATB#Value";
		public const string DlrPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#DLR|ATB#mbAddress";



		/// <summary>
		/// Error message if the values are not present in the character map 
		/// </summary>
		public const string ErrorMsgCanNotReadToDevice = "{0}-{1} : can not read to the device";


		public static Byte[] GetEncrypetedPassword(String password)
		{
// ReSharper disable once InconsistentNaming
			var MyXorKey = new Byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
			var returnValue = new Byte[6];
			// Short passwords are padded with '0', so "ab" becomes "ab0000".
			while (password.Length < 6)
			{
				password = password.Insert(password.Length, "0");
			}
			for (var i = 0; i < password.Length; i++)
			{
				// Convert.ToByte throws OverflowException for any character above 255.
				var asciiCode = Convert.ToByte(password[i]);
				returnValue[i] = (byte)(asciiCode ^ MyXorKey[i]);
			}
			return returnValue;
		}

		public static String GetDecrypetedPassword(Byte[] encryptedPassword)
		{
// ReSharper disable once InconsistentNaming
			var MyXorKey = new Byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
			var returnValue = String.Empty;
			// Produces one character per input byte, so six bytes give six characters, padding
			// included.
			for (var i = 0; i < encryptedPassword.Length; i++)
			{
				var tChar = Convert.ToChar((byte)(encryptedPassword[i] ^ MyXorKey[i]));
				returnValue = returnValue + tChar;
			}
			return returnValue;
		}

		/// <summary>
		/// The password as a read-only SecureString, the form in which the protocol services hand it on.
		/// </summary>
		public static SecureString ToSecureString(String password)
		{
			var securePassword = new SecureString();
			foreach (char character in password ?? String.Empty)
			{
				securePassword.AppendChar(character);
			}
			// Made read-only so that receivers cannot append to it. A null password gives an empty
			// one.
			securePassword.MakeReadOnly();
			return securePassword;
		}

		/// <summary>
		/// The text of a password held as a SecureString; empty for null.
		/// </summary>
		public static String ToUnsecureString(SecureString securePassword)
		{
			if (securePassword == null)
			{
				return String.Empty;
			}
			// The plain text passes through an unmanaged BSTR, which is zeroed and freed in
			// finally even if the conversion throws.
			IntPtr text = Marshal.SecureStringToBSTR(securePassword);
			try
			{
				return Marshal.PtrToStringBSTR(text);
			}
			finally
			{
				Marshal.ZeroFreeBSTR(text);
			}
		}

		public static String GetFullLengthPassword(String password)
		{
			// Uses the same '0' padding as the encoder, so an entered password compares with a
			// decoded one at six characters.
			while (password.Length < 6)
			{
				password = password.Insert(password.Length, "0");
			}
			return password;
		}
	}
}
