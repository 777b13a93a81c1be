/*
 * Wraps a private and a public X509Certificate behind byte-array properties. The setters import
 * raw bytes into the stored certificate, and the getters return that certificate's raw data. The
 * file extension defaults to .crt.
 */
using System.Security.Cryptography.X509Certificates;

namespace ArchitectureLayer.SecureCommunication
{
    public class X509CertificateInfo : ICertificateInfo
    {
        /// <summary>
        /// Both certificates stay null here, so reading either bytes property before its setter
        /// runs throws NullReferenceException.
        /// </summary>
        public X509CertificateInfo(string fileExtension = ".crt")
        {
            CertificateFileExtension = fileExtension;
        }

        public X509CertificateInfo(X509Certificate privateCertificate, X509Certificate publicCertificate,
                                   string fileExtension = ".crt")
        {
            _privateCertificate = privateCertificate;
            _publicCertificate = publicCertificate;
            CertificateFileExtension = fileExtension;
        }

        private X509Certificate _privateCertificate;
        private X509Certificate _publicCertificate;

        #region Implementation of ICertificateInfo

        public byte[] PrivateCertificateBytes
        {
            get
            {
                // GetRawCertData returns the encoded certificate itself.
                return _privateCertificate.GetRawCertData();
            }
            set
            {
                // The certificate is created on the first set; later sets call Import again on the
                // same object.
                if (_privateCertificate == null)
                {
                    _privateCertificate = new X509Certificate();
                }
                _privateCertificate.Import(value);
            }
        }

        public byte[] PublicCertificateBytes
        {
            get
            {
                return _publicCertificate.GetRawCertData();
            }
            set
            {
                if (_publicCertificate == null)
                {
                    _publicCertificate = new X509Certificate();
                }
                _publicCertificate.Import(value);
            }
        }

        /// <summary>
        /// The extension is fixed once the constructor runs, and the interface exposes only its
        /// getter.
        /// </summary>
        public string CertificateFileExtension { get; private set; }
        #endregion
    }
}
