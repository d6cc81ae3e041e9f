/*
 * Represents one PKCS#11 slot by its id and asks the middleware for the slot's keys and
 * certificates. Its two searches look for the key whose public key equals a certificate's. One
 * compares DER-encoded RSA keys only. The other walks keys tagged RSA or elliptic curve and
 * compares each in the way its type needs. For EC keys, the point bytes may be rewritten in place
 * before they are compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using DORLARIA.EVSABEX.ClientCardConnector.Common;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class MiddlewareSlot
    {
        private readonly IPkcs11Middleware _pkcs11Middleware;
        private readonly ulong _id;

        public MiddlewareSlot(IPkcs11Middleware pkcs11Middleware, ulong id)
        {
            _pkcs11Middleware = pkcs11Middleware;
            _id = id;
        }

        public List<MiddlewareKey> GetKeys()
        {
            return _pkcs11Middleware.GetKeys(_id);
        }

        public MiddlewareKey FindMatchingKeyOrDefault(byte[] publicKey)
        {
            return _pkcs11Middleware
                .GetKeys(_id)
                .FirstOrDefault(k => {
                    // Each KeyInfo read may call the middleware. The search stops at the first key
                    // whose DER bytes equal publicKey, and returns null when nothing matches or
                    // the slot has no keys.
                    return k.KeyInfo.GetDerEncoded().SequenceEqual(publicKey);
                });
        }

        public MiddlewareKeyMultiType FindMatchingKeyOrDefaultSigMan(byte[] publicKey, CardMiddlewareType middlewareType)
        {
            List<MiddlewareKeyMultiType> templst = _pkcs11Middleware.GetKeysElipticCurve(_id);
            foreach (var key in templst)
            {
                // RSA keys are matched exactly as in FindMatchingKeyOrDefault.
                if(key.MiddlewareKeyType == KeyType.Rsa2048)
                {
                    if (key.KeyInfo.GetDerEncoded().SequenceEqual(publicKey))
                    {
                        return key;                        
                    }
                }
                else if(key.MiddlewareKeyType == KeyType.EliptictCurve)
                {
                    // The point is turned into uppercase hex, so its second byte is the two
                    // characters at offset 2. For a point starting 04 61, toks9 is "61".
                    string toks8 = ByteArrayToString(key.KeyInfoElipticCurve.EcPoint);
                    string toks9 = toks8.Substring(2, 2);
                    byte[] rett = null;
                    // A point whose second byte is "61", or that is exactly 99 bytes long, goes to
                    // the direct comparison below. Of the others, only points whose second byte is
                    // "60" are rewritten, and every other key is skipped.
                    if (toks9 != "61" && key.KeyInfoElipticCurve.EcPoint.Length != 99)
                    {
                        if (toks9 != "60")
                        {
                            continue;
                        }

                        // The hex is rebuilt as the first byte, then "61", then 49 bytes starting
                        // at the third byte, then one zero byte, then the remaining bytes. A
                        // 98-byte point therefore becomes 99 bytes. Substring(4, 98) throws if the
                        // hex is shorter than 102 characters.
                        rett = StringToByteArray(toks8.Substring(0, 2) + "61" + toks8.Substring(4, 98) + "00" + toks8.Substring(102));
                        // The rewritten point replaces the cached value on the key, so later reads
                        // of KeyInfoElipticCurve see the 99-byte form.
                        key.KeyInfoElipticCurve.EcPoint = rett;

                        // Both sides are cut to their last 96 bytes, which leaves the fixed prefix
                        // from GetEcEncoded and any leading bytes of publicKey out of the
                        // comparison.
                        byte[] toks6 = key.KeyInfoElipticCurve.GetEcEncoded().Skip(Math.Max(0, key.KeyInfoElipticCurve.GetEcEncoded().Count() - 96)).ToArray();
                        byte[] toks7 = publicKey.Skip(Math.Max(0, publicKey.Count() - 96)).ToArray();
                        if (!toks6.SequenceEqual(toks7))
                        {
                            continue;
                        }

                        return key;
                    }

                    // Points that already have the expected form get the same last-96-byte
                    // comparison, with no rewrite.
                    byte[] tok = key.KeyInfoElipticCurve.GetEcEncoded().Skip(Math.Max(0, key.KeyInfoElipticCurve.GetEcEncoded().Count() - 96)).ToArray();
                    byte[] tok2 = publicKey.Skip(Math.Max(0, publicKey.Count() - 96)).ToArray();
                    if (!tok.SequenceEqual(tok2))
                    {
                        continue;
                    }

                    return key;
                }
            }
            // Reached when no RSA or EC key matches, including when the slot has no keys. Keys
            // with any other type tag are passed over.
            return null;
        }

        public List<X509Certificate2> GetCertificates()
        {
            List<X509Certificate2> toks = _pkcs11Middleware.GetCertificates(_id);
            return toks;
        }

        private static string ByteArrayToString(byte[] ba)
        {
            // BitConverter gives dash-separated uppercase pairs such as "04-61", and removing the
            // dashes gives "0461".
            return BitConverter.ToString(ba).Replace("-", "");
        }

        private static byte[] StringToByteArray(string hex)
        {
            // Each two-character pair at an even offset is parsed as one byte, so "0461" gives
            // {0x04, 0x61}. An odd-length string throws on its last pair.
            return Enumerable.Range(0, hex.Length)
                 .Where(x => x % 2 == 0)
                 .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                 .ToArray();
        }
    }
}
