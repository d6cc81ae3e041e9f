/*
 * Request naming reader, middleware id, card number and the serial number of the certificate to
 * fetch.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class CertificateRequestDto
    {
        public string ReaderName { get; set; }
        
        public int MiddlewareId { get; set; }
        
        public string CardNumber { get; set; }

        public string CertificateSerialNumber { get; set; }
    }
}
