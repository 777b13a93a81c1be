// Stand-in for the checksum manager: a file is valid when its SHA-256 is one of the given keys.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace DllCheckSumManager
{
    public class ValidateDllCheckSum
    {
        /// <summary>True when the file exists and the SHA-256 of its content equals one of the keys.</summary>
        public bool ValidateChecksum(string filePath, IEnumerable<byte[]> keys)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath) || keys == null)
            {
                return false;
            }
            byte[] hash;
            using (SHA256 sha = SHA256.Create())
            using (FileStream stream = File.OpenRead(filePath))
            {
                hash = sha.ComputeHash(stream);
            }
            return keys.Any(key => key != null && key.SequenceEqual(hash));
        }
    }
}
