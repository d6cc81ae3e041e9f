/*
 * Holds the raw point and parameter bytes of an elliptic curve key, with getters that
 * Base64-encode each array.
 */
using System;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class ElipticCurve
    {
        public byte[] EcPoint { get; set; }

        public byte[] EcParams { get; set; }

        public string EcPointBase64Encoded
        {
            get
            {
                // A null array yields an empty string instead of throwing, so the encoded forms
                // can be read before the bytes are set.
                if (EcPoint == null)
                {
                    return string.Empty;
                }

                return Convert.ToBase64String(EcPoint);
            }
        }

        public string EcParamsBase64Encoded
        {
            get
            {
                if (EcParams == null)
                {
                    return string.Empty;
                }

                return Convert.ToBase64String(EcParams);
            }
        }
    }
}
