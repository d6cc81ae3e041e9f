/*
 * Renewal signing request with the certificate serial number, data to sign, a nested
 * key-generation request and the public key's modulus and exponent.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class SignRemoteRenewalRequestDto
    {
        public string CertSerialNumber { get; set; }

        public string DataToSign { get; set; }

        public GenerateKeysRequestDto GenerateKeysRequestInfo { get; set; }

        public string PublicKeyModulus { get; set; }

        public string PublicKeyExponent { get; set; }
    }
}
