/*
 * Checks a file against a set of accepted MD5 digests. ValidateChecksum hashes the file once and
 * compares the digest byte by byte with each candidate through SequenceEqual, stopping at the
 * first match.
 */
namespace CommonDtmShared.Common
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;

    public class ChecksumValidator
    {
        public static bool ValidateChecksum(string dllPath, IEnumerable<byte[]> dKeys)
        {
            var retVal = false;
            // A null, empty or missing path returns false without hashing anything.
            if (!string.IsNullOrEmpty(dllPath) && File.Exists(dllPath))
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(dllPath))
                    {
                        var result = md5.ComputeHash(stream);
                        // A null dKeys collection throws here, and an empty one leaves the result
                        // false.
                        foreach (var dKey in dKeys)
                        {
                            if (SequenceEqual(dKey, result, null))
                            {
                                retVal = true;
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Two sequences are equal only when they have the same length and the same bytes in the
        /// same order, and a null sequence never matches, so null keys are skipped. Example: a
        /// 15-byte key against the 16-byte MD5 digest runs out first, enumerator2 still advances,
        /// and the result is false.
        /// </summary>
        private static bool SequenceEqual(IEnumerable<byte> first, IEnumerable<byte> second, IEqualityComparer<byte> comparer)
        {
            if (comparer == null)
            { 
                comparer = EqualityComparer<byte>.Default;
            }

            if (first == null || second == null)
            {
                return false;
            }
            using (IEnumerator<byte> enumerator1 = first.GetEnumerator())
            using (IEnumerator<byte> enumerator2 = second.GetEnumerator())
            {
                while (enumerator1.MoveNext())
                {
                    if (!enumerator2.MoveNext() || !comparer.Equals(enumerator1.Current, enumerator2.Current))
                    {
                        return false;
                    }
                }

                if (enumerator2.MoveNext())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
