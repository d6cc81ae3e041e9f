/*
 * Public key as Base64-encoded modulus and exponent, with a qualified flag and key length.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class KeyInfoDto
    {
        public string PublicModulusBase64Encoded { get; set; }

        public string PublicExponentBase64Encoded { get; set; }

        public bool IsQualified { get; set; }

        public int KeyLength { get; set; }
    }
}
