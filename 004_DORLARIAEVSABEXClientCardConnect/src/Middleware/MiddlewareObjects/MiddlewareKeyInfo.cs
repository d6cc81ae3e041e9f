/*
 * Adds the key's id and owning application to an RSA modulus and exponent, and DER-encodes the
 * pair as an RSA public key with BouncyCastle.
 */
using System;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class MiddlewareKeyInfo : ModulusExponent
    {
        public byte[] Id { get; set; }

        public ApplicationType TokenApplication { get; set; }

        public byte[] GetDerEncoded()
        {
            // Sign value 1 reads the big-endian bytes as a positive number, so a modulus whose
            // first byte is 0x80 or higher is not taken as negative.
            var modulus = new Org.BouncyCastle.Math.BigInteger(1, Modulus);
            var publicExponent = new Org.BouncyCastle.Math.BigInteger(1, Exponent);
            
            var publicKey = new Org.BouncyCastle.Asn1.X509.RsaPublicKeyStructure(modulus, publicExponent);
            return publicKey.GetDerEncoded();
        }
    }
}
