/*
 * Request to write a Base64-encoded certificate to a card, with middleware and certificate type
 * ids.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class WriteCertRequestDto
    {
        public string CardNumber { get; set; }

        public string CertBase64 { get; set; }

        public int MiddlewareId { get; set; }

        public int CertificateTypeId { get; set; }
    }
}
