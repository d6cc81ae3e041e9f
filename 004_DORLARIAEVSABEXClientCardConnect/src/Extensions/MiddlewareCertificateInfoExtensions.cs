/*
 * Converts an X509 certificate into a CertificateInfoDto that carries the subject's simple name,
 * the thumbprint and the serial number.
 */
using System.Security.Cryptography.X509Certificates;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Extensions
{
    public static class MiddlewareCertificateInfoExtensions
    {
        public static CertificateInfoDto ToCertificateInfoDto(this X509Certificate2 cert)
        {
            // Passing false reads the name from the subject, not from the issuer.
            var name = cert.GetNameInfo(X509NameType.SimpleName, false);

            return new CertificateInfoDto
            {
                CertificateName = name,
                CertificateThumbprint = cert.Thumbprint,
                CertificateSerialNumber = cert.SerialNumber
            };
        }
    }
}
