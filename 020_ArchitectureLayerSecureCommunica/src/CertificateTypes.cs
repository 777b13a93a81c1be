/*
 * Lists the two certificate formats as enum values: Bcert and X509.
 */
namespace ArchitectureLayer.SecureCommunication
{
    public enum CertificateTypes
    {
        Bcert,
        X509
    }
}
