/*
 * Describes a certificate pair as private and public byte arrays with a file extension.
 */
namespace ArchitectureLayer.SecureCommunication
{
    public interface ICertificateInfo
    {
        string CertificateFileExtension { get; }
        byte[] PrivateCertificateBytes { get; set; }
        byte[] PublicCertificateBytes { get; set; }
    }

}
