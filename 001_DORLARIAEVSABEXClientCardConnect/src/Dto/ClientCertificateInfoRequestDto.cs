/*
 * Request for certificate details by middleware id and certificate serial number.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class ClientCertificateInfoRequestDto
    {
        public int MiddlewareId { get; set; }

        public string CertificateSerialNumber { get; set; }
    }
}
