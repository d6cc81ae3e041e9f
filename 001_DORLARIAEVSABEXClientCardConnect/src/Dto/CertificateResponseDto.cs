/*
 * Response carrying a certificate; success and error fields come from ResponseBaseDto.
 */
using System.Security.Cryptography.X509Certificates;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class CertificateResponseDto : ResponseBaseDto
    {
        public X509Certificate2 Certificate { get; set; }
    }
}
