/*
 * Runs system services through the host and checks their results and the model attributes they
 * change: ending a project compare, checking and fingerprinting help files, and decrypting a
 * profile password key. Encrypt builds the input handed to the decryption service from a plain
 * text and an identifier string.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Host;
using OpalSystemServices.Common;
using Xunit;
using static OpalDtm.Tests.SystemServices.SystemHost;

namespace OpalDtm.Tests.SystemServices
{
    // J20-J22: the end of a project compare, the help files' check (refused: the shipped hash keys are placeholders) and
    // fingerprints, and a profile password key decrypted with the DTM's identifier.
    public class MiscTests
    {
        /// <summary>
        /// Prefix of the applicative state attributes; append an attribute name to it.
        /// </summary>
        private const string States = SystemHost.Environment + "CFG#States|CFG#ApplicativeStates|ATB#";

        [Fact]
        public void TheProjectCompareEndsAndItsColumnIsHidden()
        {
            DtmHost host = TestHost.Start();
            const string status = SystemHost.Environment + "CFG#ConfigurationCompare|PRM#ConfigurationCompare|ATB#CompareStatus";
            // The compare is set running before the service runs, so the test can see it switched
            // off afterwards.
            host.Set(status, true);
            Assert.Equal(new object[] { true }, host.Run("System", "RemoveProjectCompare_DTM"));
            Assert.Equal("false", host.Value(status).ToLowerInvariant());
            // The service also asks the GUI manager to hide the CompareValue column, stored under
            // the empty key.
            Assert.Equal("CompareValue", host.SystemDevice.guiManager.FunctionalProperties[""]["HideColumn"]);
        }

        [Fact]
        public void AHelpFileIsRefusedByThePlaceholderKeysAndTheFootprintsAreSet()
        {
            DtmHost host = TestHost.Start();
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "a help file");
                // An existing file gives false and a missing one gives null; the two runs together
                // raise two MessageBox events.
                Assert.Equal(new object[] { false }, host.Run("System", "ValidateHelpFileService", file));
                Assert.Equal(new object[] { null }, host.Run("System", "ValidateHelpFileService", file + ".missing"));
                Assert.Equal(2, host.Kernel.ServicesManager.Events.Count(e => e.Key == "MessageBox"));
            }
            finally
            {
                // Deleted in finally so that a failed assertion does not leave the file behind.
                File.Delete(file);
            }
            // Both footprint attributes receive the same configured string.
            Assert.Equal(new object[] { true }, host.Run("System", "SetHelpFileFootPrintData"));
            Assert.Equal("{KEY_PLACEHOLDER}", host.Value(States + "DtmHelpFootPrint"));
            Assert.Equal("{KEY_PLACEHOLDER}", host.Value(States + "ProgramingManualFootPrintEn"));
        }

        [Fact]
        public void AProfilePasswordKeyOfThisDtmIsDecrypted()
        {
            // The assembly version with its dots removed, followed by a fixed GUID string, must
            // equal the identifier the service uses for this DTM.
            string identifier = typeof(OpalProfilePasswordKeyDecryptionService).Assembly.GetName().Version.ToString().Replace(".", "")
                + "6F9D706E-2126-4696-9221-FE683D99599E";
            DtmHost host = TestHost.Start();
            Assert.Equal(new object[] { "profile-password" }, host.Run("System", "ProfilePasswordKeyDecryptionService", Encrypt("profile-password", identifier)));
            // Text encrypted under another identifier gives null instead of an exception.
            Assert.Equal(new object[] { null }, host.Run("System", "ProfilePasswordKeyDecryptionService", Encrypt("profile-password", "another DTM")));
        }

        private static string Encrypt(string text, string identifier)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                // SHA-256 of the UTF-8 identifier yields 32 bytes, so Aes runs with a 256-bit key.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(identifier));
                // A random IV is made on each call, so the service has to take it from the first
                // 16 bytes of the result.
                aes.GenerateIV();
                byte[] data = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    // The output is Base64 of the IV followed by the ciphertext. With the default
                    // CBC mode and PKCS7 padding, "profile-password" (16 bytes) pads to 32, giving
                    // 48 bytes in all and 64 Base64 characters.
                    return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray());
                }
            }
        }
    }
}
