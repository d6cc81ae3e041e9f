/*
 * Holds an RSA public key's modulus and exponent as raw bytes, with getters that Base64-encode
 * each array.
 */
using System;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class ModulusExponent
    {
        public byte[] Modulus { get; set; }

        public byte[] Exponent { get; set; }

        public string ExponentBase64Encoded
        {
            get
            {
                // A null array gives an empty string instead of an exception, and an empty array
                // also encodes to an empty string.
                if (Exponent == null)
                {
                    return string.Empty;
                }

                return Convert.ToBase64String(Exponent);
            }
        }

        public string ModulusBase64Encoded
        {
            get
            {
                if (Modulus == null)
                {
                    return string.Empty;
                }

                return Convert.ToBase64String(Modulus);
            }
        }
    }
}
