/*
 * Renewal signing result with signed value, key parts and serial number; its own IsSuccess
 * defaults to false, unlike ResponseBaseDto, and Message carries text.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class SignRemoteRenewalResponseDto
    {
        public string SignedValue { get; set; }

        public string Exponent { get; set; }

        public string Modulus { get; set; }

        public string CertificateSerialNumber { get; set; }

        public string SourceSign { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }
    }
}
