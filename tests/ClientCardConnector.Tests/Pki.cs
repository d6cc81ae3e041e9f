/*
 * Builds a throwaway PKI for the tests: one RSA key acts as the CA, and Issue signs a certificate
 * for any public key with it. The static constructor runs once per process, before Pki is first
 * used. It creates the request-signing key pair, issues that key's certificate under the fixed
 * serial, replaces any older copy in LocalMachine\My, and schedules the copy's removal at process
 * exit. Token signs JSON with that same private key, so its tokens verify only against the stored
 * certificate. RemoveFromStore and WithStore open a store read-write around a single action.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Jose;
using Newtonsoft.Json;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace ClientCardConnector.Tests
{
    /// <summary>
    /// Test certificates: a test CA issues them. The request-token certificate (the serial that
    /// JWTHelper looks for) sits in LocalMachine\My while the tests run; its key signs request tokens.
    /// </summary>
    public static class Pki
    {
        /// <summary>
        /// Hex digits, parsed in base 16 for the certificate and compared case-insensitively
        /// against X509Certificate2.SerialNumber when it is removed.
        /// </summary>
        public const string RequestCertificateSerial = "0d5fbfef97f5f901";

        /// <summary>
        /// One generator is shared by key generation, random serials and CA signatures.
        /// </summary>
        private static readonly SecureRandom Random = new SecureRandom();
        /// <summary>
        /// Static field initializers run in textual order, so Random must stay declared above this
        /// line, or NewRsaKey would get a null generator.
        /// </summary>
        private static readonly AsymmetricCipherKeyPair CaKey = NewRsaKey();
        /// <summary>
        /// Assigned only in the static constructor, and read by Token.
        /// </summary>
        private static readonly RSACryptoServiceProvider RequestKey;

        static Pki()
        {
            var key = NewRsaKey();
            var certificate = new X509Certificate2(Issue("CN=Request Signer", key.Public, new BigInteger(RequestCertificateSerial, 16)));
            RequestKey = new RSACryptoServiceProvider();
            // Copies the BouncyCastle private key into a .NET RSA provider; the cast holds because
            // RsaKeyPairGenerator produces CRT private parameters.
            RequestKey.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)key.Private));
            // JWTHelper opens LocalMachine\My by name; Mono's store folders are named as opened.
            RemoveFromStore(new X509Store(StoreName.My, StoreLocation.LocalMachine), RequestCertificateSerial);
            // The removal just above runs first, so a certificate left behind by a run that never
            // reached ProcessExit does not sit next to the new one under the same serial.
            WithStore(new X509Store(StoreName.My, StoreLocation.LocalMachine), store => store.Add(certificate));
            // The handler opens a new store object, because the one used above is already closed.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => RemoveFromStore(new X509Store(StoreName.My, StoreLocation.LocalMachine), RequestCertificateSerial);
        }

        /// <summary>
        /// Each call generates a fresh, independent 2048-bit pair.
        /// </summary>
        public static AsymmetricCipherKeyPair NewRsaKey()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(Random, 2048));
            return generator.GenerateKeyPair();
        }

        /// <summary>DER of a certificate for the given public key, signed by the test CA.</summary>
        public static byte[] Issue(string subject, AsymmetricKeyParameter publicKey, BigInteger serial = null)
        {
            var generator = new X509V3CertificateGenerator();
            // BigInteger(62, Random) lies in 0 to 2^62-1, and adding one keeps the serial in 1 to
            // 2^62, so a generated serial is never zero or negative.
            generator.SetSerialNumber(serial ?? new BigInteger(62, Random).Add(BigInteger.One));
            generator.SetIssuerDN(new X509Name("CN=Test CA"));
            generator.SetSubjectDN(new X509Name(subject));
            // The validity window starts a day back, so a certificate is valid as soon as it is
            // issued, even with small clock differences.
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(publicKey);
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", CaKey.Private, Random)).GetEncoded();
        }

        /// <summary>A request token as the shop sends it: the DTO as JSON, signed RS256.</summary>
        public static string Token(object request)
        {
            // The serialized DTO string is the JWS payload, and RequestKey signs it with RS256.
            return JWT.Encode(JsonConvert.SerializeObject(request), RequestKey, JwsAlgorithm.RS256);
        }

        public static void RemoveFromStore(X509Store store, string serial)
        {
            WithStore(store, opened =>
            {
                // The matches are copied into a list before any Remove call, so removal does not
                // run while the query is still enumerating.
                foreach (var certificate in opened.Certificates.Cast<X509Certificate2>()
                             .Where(c => c.SerialNumber.Equals(serial, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    opened.Remove(certificate);
                }
            });
        }

        public static void WithStore(X509Store store, Action<X509Store> action)
        {
            store.Open(OpenFlags.ReadWrite);
            action(store);
            store.Close();
        }
    }
}
