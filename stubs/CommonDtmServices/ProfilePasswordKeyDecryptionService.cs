// Stand-in for the common DTM services' decryption of a profile password key with the DTM's identifier.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace CommonDtmServices.CyberSecurity
{
    /// <summary>
    /// Decrypts a profile password key (Base64: a 16-byte IV then AES-256-CBC data) with the key that the DTM's
    /// identifier gives (its SHA-256); the result is [text], or [null] when the data is not a key of this DTM.
    /// </summary>
    public class ProfilePasswordKeyDecryptionService : SynchronousService
    {
        public const string ServiceId = "ProfilePasswordKeyDecryptionService";

        public ProfilePasswordKeyDecryptionService(IDeviceBrick serviceOwner)
            : base(ServiceId, serviceOwner)
        {
        }

        /// <summary>The DTM's identifier, which the key is derived from.</summary>
        public string DtmIdentifier { get; protected set; }

        protected override object[] DoExecute(params object[] arguments)
        {
            string encrypted = arguments != null && arguments.Length > 0 ? arguments[0] as string : null;
            if (string.IsNullOrEmpty(encrypted) || string.IsNullOrEmpty(DtmIdentifier))
            {
                return new object[] { null };
            }
            try
            {
                byte[] data = Convert.FromBase64String(encrypted);
                using (Aes aes = Aes.Create())
                using (SHA256 sha = SHA256.Create())
                {
                    aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(DtmIdentifier));
                    aes.IV = data.Take(16).ToArray();
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] text = decryptor.TransformFinalBlock(data, 16, data.Length - 16);
                        return new object[] { Encoding.UTF8.GetString(text) };
                    }
                }
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
            {
                return new object[] { null };
            }
        }
    }
}
