/*
 * Response with a certificate's thumbprint, serial number and name, plus card number and reader;
 * success and error fields are inherited.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class ClientCertificateInfoResponseDto : ResponseBaseDto
    {
        public string CertificateThumbprint { get; set; }

        public string CertificateSerialNumber { get; set; }

        public string CertificateName { get; set; }

        public string CardNumber { get; set; }

        public string CardReader { get; set; }
    }
}
