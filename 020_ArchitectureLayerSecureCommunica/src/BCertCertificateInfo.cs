/*
 * Holds private and public key bytes exactly as given, without parsing them, and always reports a
 * .bcert extension.
 */
namespace ArchitectureLayer.SecureCommunication
{
    public class BCertCertificateInfo : ICertificateInfo
    {
        /// <summary>
        /// Both byte properties stay null until they are set.
        /// </summary>
        public BCertCertificateInfo()
        {

        }

        public BCertCertificateInfo(byte[] privateKey, byte[] publicKey)
        {
            // Arrays are kept by reference, so later changes the caller makes to them show through
            // these properties.
            PrivateCertificateBytes = privateKey;
            PublicCertificateBytes = publicKey;
        }
        #region Implementation of ICertificateInfo

        public byte[] PrivateCertificateBytes { get; set; }

        public byte[] PublicCertificateBytes { get; set; }

        public string CertificateFileExtension
        {
            get { return ".bcert"; }
        }

        #endregion
    }
}
