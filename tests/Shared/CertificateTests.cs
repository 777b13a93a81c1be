/*
 * Tests the two certificate holders. X509CertificateInfo returns the raw bytes of its public and
 * private certificates, with either the given extension or a default one. BCertCertificateInfo
 * returns its byte arrays unchanged with ".bcert".
 */
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ArchitectureLayer.SecureCommunication;
using Xunit;

namespace OpalDtm.Tests.Shared
{
    // J70: certificate holders of 020.
    public class CertificateTests
    {
        [Fact]
        public void X509InfoGivesTheCertificateBytesBackAndTheExtension()
        {
            // The test makes its own self-signed certificate with openssl (a dependency of ca-certificates).
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // -nodes leaves the key unencrypted, so no passphrase prompt blocks the process, and
            // -outform DER writes the exact bytes compared below.
            var openssl = Process.Start(new ProcessStartInfo("openssl",
                "req -x509 -newkey rsa:1024 -nodes -subj /CN=drive -days 1 -keyout key.pem -outform DER -out cert.der")
                { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true });
            // Reading standard error to the end before waiting keeps a full pipe from stalling
            // openssl.
            openssl.StandardError.ReadToEnd();
            openssl.WaitForExit();
            byte[] der = File.ReadAllBytes(Path.Combine(dir, "cert.der"));

            // Mono refuses X509Certificate.Import, so the certificates come in through the constructor.
            ICertificateInfo info = new X509CertificateInfo(new X509Certificate(der), new X509Certificate(der), ".pem");

            Assert.Equal(der, info.PublicCertificateBytes);
            Assert.Equal(der, info.PrivateCertificateBytes);
            Assert.Equal(".pem", info.CertificateFileExtension);
            // Created without arguments, the holder's extension defaults to ".crt".
            Assert.Equal(".crt", new X509CertificateInfo().CertificateFileExtension);
        }

        [Fact]
        public void BCertInfoKeepsTheKeysAsGiven()
        {
            // The constructor takes the private bytes first and the public bytes second.
            ICertificateInfo info = new BCertCertificateInfo(new byte[] { 1, 2 }, new byte[] { 3 });
            Assert.Equal(new byte[] { 1, 2 }, info.PrivateCertificateBytes);
            Assert.Equal(new byte[] { 3 }, info.PublicCertificateBytes);
            Assert.Equal(".bcert", info.CertificateFileExtension);
        }
    }
}
