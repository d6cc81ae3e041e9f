/*
 * Signing tests against a private key held through the platform's certificate store.
 * StoredCertificateFixture, created once per test class, issues a certificate from Pki's CA and
 * writes the private key into the CSP container Mono links to that certificate. It then adds the
 * certificate to CurrentUser\My; Dispose removes the certificate and deletes the container. The
 * tests sign in two ways: over HTTP through HostFixture's signRemoteRenewalData endpoint, and
 * directly through an ISigningUtility resolved from a container built with RegisterProjectTypes.
 * Every signature is checked against the public half of the fixture key, and the error paths use
 * serial "0102", which is not in the store.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Autofac;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Helpers;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.WebHost;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Xunit;

namespace ClientCardConnector.Tests
{
    /// <summary>
    /// A certificate with its RSA private key in CurrentUser\My. Mono keeps a stored certificate's key
    /// as a CSP key pair whose container is named after the certificate's hash: the upper-case hex of
    /// the hash of its TBSCertificate under its signature's hash algorithm (SHA-256 here).
    /// </summary>
    public sealed class StoredCertificateFixture : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can delete the persisted key container.
        /// </summary>
        private readonly RSACryptoServiceProvider _storedKey;

        public StoredCertificateFixture()
        {
            // Mono gives a stored certificate no private key when one of the key's private values
            // starts with a zero byte (seen for about one key in twenty): take a key without one.
            RSAParameters parameters;
            do
            {
                Key = Pki.NewRsaKey();
                parameters = DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)Key.Private);
            }
            while (new[] { parameters.D, parameters.P, parameters.Q, parameters.DP, parameters.DQ, parameters.InverseQ }.Any(value => value[0] == 0));

            Certificate = new X509Certificate2(Pki.Issue("CN=Jan Kowalski", Key.Public));
            // RawData is parsed with BouncyCastle to get the exact DER of the TBSCertificate that
            // the CA signed.
            var tbs = X509CertificateStructure.GetInstance(Certificate.RawData).TbsCertificate.GetDerEncoded();
            // BitConverter gives "AB-CD-..." in upper case; with the hyphens removed, the 32-byte
            // SHA-256 hash becomes a 64-character container name.
            var container = BitConverter.ToString(SHA256.Create().ComputeHash(tbs)).Replace("-", string.Empty);
            _storedKey = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container });
            _storedKey.ImportParameters(parameters);
            // Mono saves the key pair when persisting is switched on: after the import, or it saves a new key.
            _storedKey.PersistKeyInCsp = true;

            // SigningUtility opens the store by location alone (Mono's folder "MY").
            Pki.WithStore(new X509Store(StoreLocation.CurrentUser), store => store.Add(Certificate));
        }

        /// <summary>
        /// The BouncyCastle key pair: its public part fills renewal requests and PublicKey, while
        /// Issue got the same public key for the certificate.
        /// </summary>
        public AsymmetricCipherKeyPair Key { get; }

        public X509Certificate2 Certificate { get; }

        /// <summary>
        /// Returns a new public-only provider on each call, so verification never touches the
        /// stored private key.
        /// </summary>
        public RSACryptoServiceProvider PublicKey()
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(DotNetUtilities.ToRSAParameters((RsaKeyParameters)Key.Public));
            return rsa;
        }

        public void Dispose()
        {
            // The certificate is removed by serial first. Then turning persistence off before
            // Clear makes Clear delete the key container instead of leaving it on disk.
            Pki.RemoveFromStore(new X509Store(StoreLocation.CurrentUser), Certificate.SerialNumber);
            _storedKey.PersistKeyInCsp = false;
            _storedKey.Clear();
        }
    }

    /// <summary>
    /// Both fixtures are shared by every test in this class, so all tests use one stored
    /// certificate and one running host.
    /// </summary>
    public class SigningTests : IClassFixture<StoredCertificateFixture>, IClassFixture<HostFixture>
    {
        /// <summary>
        /// Base64 of UTF-8 text; the endpoint is expected to echo it back unchanged as sourceSign.
        /// </summary>
        private static readonly string DataToSign = Convert.ToBase64String(Encoding.UTF8.GetBytes("Umowa subskrybenta"));

        private readonly StoredCertificateFixture _stored;
        private readonly HostFixture _host;

        public SigningTests(StoredCertificateFixture stored, HostFixture host)
        {
            _stored = stored;
            _host = host;
        }

        /// <summary>
        /// Builds a new container on every call, so each signing call gets a freshly resolved
        /// utility.
        /// </summary>
        private static ISigningUtility SigningUtility() => new ContainerBuilder().RegisterProjectTypes().Build().Resolve<ISigningUtility>();

        private SignRemoteRenewalRequestDto RenewalRequest(string serial, RsaKeyParameters publicKey)
        {
            return new SignRemoteRenewalRequestDto
            {
                CertSerialNumber = serial,
                DataToSign = DataToSign,
                GenerateKeysRequestInfo = new GenerateKeysRequestDto { MiddlewareId = 2, CardNumber = "383ba53c5033cb4c" },
                PublicKeyModulus = Convert.ToBase64String(publicKey.Modulus.ToByteArrayUnsigned()),
                PublicKeyExponent = Convert.ToBase64String(publicKey.Exponent.ToByteArrayUnsigned())
            };
        }

        [Fact]
        public void RemoteRenewalDataIsSignedWithTheStoredKey()
        {
            var request = RenewalRequest(_stored.Certificate.SerialNumber, (RsaKeyParameters)_stored.Key.Public);

            var response = _host.PostToken("signRemoteRenewalData", request).Json();

            Assert.True((bool)response["isSuccess"]);
            Assert.Equal("Ok", (string)response["message"]);
            // The response repeats the data and key it was given next to the signature.
            Assert.Equal(DataToSign, (string)response["sourceSign"]);
            Assert.Equal(request.PublicKeyModulus, (string)response["modulus"]);
            Assert.Equal(request.PublicKeyExponent, (string)response["exponent"]);
            // Whitespace is preserved so that canonicalization sees the document exactly as it was
            // signed; reformatting would change the digest.
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml((string)response["signedValue"]);
            var signedXml = new SignedXml(document);
            // Takes the first element with local name Signature, whatever its namespace.
            signedXml.LoadXml((XmlElement)document.GetElementsByTagName("Signature")[0]);
            Assert.True(signedXml.CheckSignature(_stored.PublicKey()));
        }

        [Fact]
        public void RemoteRenewalFailsForAnotherKeyOrAnUnknownSerial()
        {
            // A fresh key pair that does not match the certificate: signing must fail and return
            // no signedValue.
            var otherKey = RenewalRequest(_stored.Certificate.SerialNumber, (RsaKeyParameters)Pki.NewRsaKey().Public);
            var response = _host.PostToken("signRemoteRenewalData", otherKey).Json();
            Assert.False((bool)response["isSuccess"]);
            // The message is the Description text of the enum value, read through EnumHelper.
            Assert.Equal(EnumHelper.GetDescription(SignStatus.PublicKeyVerificationFailure), (string)response["message"]);
            Assert.Null((string)response["signedValue"]);

            // Serial "0102" is not in the store, which gives a different failure status.
            var unknown = RenewalRequest("0102", (RsaKeyParameters)_stored.Key.Public);
            response = _host.PostToken("signRemoteRenewalData", unknown).Json();
            Assert.False((bool)response["isSuccess"]);
            Assert.Equal(EnumHelper.GetDescription(SignStatus.NoCertificateInStore), (string)response["message"]);
        }

        [Fact]
        public void XadesSignatureVerifiesAndCarriesTheQualifyingProperties()
        {
            var signed = SigningUtility().SignXmlXades("<Deklaracja><Tresc>abc</Tresc></Deklaracja>", _stored.Certificate.SerialNumber);

            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml(signed);
            // The lookup is namespace-qualified to the XML-DSig namespace, unlike the renewal
            // test.
            var signature = (XmlElement)document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
            var signedXml = new SignedXml(document);
            signedXml.LoadXml(signature);
            Assert.True(signedXml.CheckSignature(_stored.PublicKey()));
            foreach (var name in new[] { "QualifyingProperties", "SignedProperties", "SigningTime" })
            {
                // Each of the three XAdES elements must occur exactly once inside the Signature
                // element, in the ETSI 1.3.2 namespace.
                Assert.Single(signature.GetElementsByTagName(name, "http://uri.etsi.org/01903/v1.3.2#").Cast<XmlElement>());
            }

            Assert.Throws<ArgumentException>(() => SigningUtility().SignXmlXades(null, _stored.Certificate.SerialNumber));
            // An unknown serial is reported as NoCertificateOnCardException, even though the
            // certificate comes from the store.
            Assert.Throws<NoCertificateOnCardException>(() => SigningUtility().SignXmlXades("<Deklaracja/>", "0102"));
        }

        [Fact]
        public void Base64SignatureVerifiesWithTheCertificateKey()
        {
            var signature = SigningUtility().SignBase64WithVerification(DataToSign, _stored.Certificate.SerialNumber);

            // A raw signature over the decoded bytes; RSACryptoServiceProvider.VerifyData checks
            // PKCS#1 v1.5 with SHA-256.
            Assert.True(_stored.PublicKey().VerifyData(Convert.FromBase64String(DataToSign), "SHA256", signature));
            Assert.Throws<NoCertificateOnCardException>(() => SigningUtility().SignBase64WithVerification(DataToSign, "0102"));
        }
    }
}
