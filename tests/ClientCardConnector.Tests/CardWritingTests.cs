/*
 * Runs the certificate-writing job through a host composed like the application's, except that the
 * PIN comes from TestPinProvider, whose static Pin each test may change. Write sends a certificate
 * to the write route, and Find asks getClientCertificateInfo for a certificate by its serial
 * number. Together they show what ended up on the card. The constructor reinserts both cards and
 * resets the PIN, because xUnit builds a new instance for every test and a test can leave the PIN
 * null.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Http;
using Autofac;
using Autofac.Integration.WebApi;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.WebHost;
using Org.BouncyCastle.Crypto;
using Owin;
using Xunit;

namespace ClientCardConnector.Tests
{
    /// <summary>Answers the PIN that the test sets, or throws as the dialog does when closed.</summary>
    public class TestPinProvider : IPinProvider
    {
        /// <summary>
        /// This is static, so all providers share it and every Provide call reads its current
        /// value.
        /// </summary>
        public static string Pin = CardFixture.UserPin;

        /// <summary>
        /// A null PIN throws NoPinGivenException instead of returning null.
        /// </summary>
        public string Provide() => Pin ?? throw new NoPinGivenException();
    }

    /// <summary>Composes the host as ClientCardConnectorWebHostStartup does; only IPinProvider is the test's.</summary>
    public class PinTestStartup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            var config = new HttpConfiguration();
            // The test's IPinProvider is registered after the project's types, and Autofac
            // resolves the last registration for a service, so it replaces any IPinProvider that
            // RegisterProjectTypes adds.
            var builder = new ContainerBuilder().RegisterProjectTypes();
            builder.RegisterType<TestPinProvider>().As<IPinProvider>().SingleInstance();
            var container = builder.Build();
            // The resolver wraps the root container, and each request's scope is opened from it
            // through BeginScope.
            config.DependencyResolver = new AutofacWebApiDependencyResolver(container);

            config.ConfigureFormatters();
            config.AddRequestHandler();
            config.AddFilters(container);
            config.MapHttpAttributeRoutes();

            appBuilder.UseWebApi(config);
            // The container is handed to the host so that it is disposed together with the host.
            appBuilder.DisposeScopeOnAppDisposing(container);
        }
    }

    public sealed class PinHostFixture : HostFixture
    {
        /// <summary>
        /// Starts PinTestStartup, instead of the application's startup, at whatever base address
        /// HostFixture passes in.
        /// </summary>
        public PinHostFixture() : base(baseAddress => Microsoft.Owin.Hosting.WebApp.Start<PinTestStartup>(baseAddress))
        {
        }
    }

    public class CardWritingTests : IClassFixture<CardFixture>, IClassFixture<PinHostFixture>
    {
        private readonly CardFixture _cards;
        private readonly HostFixture _host;

        public CardWritingTests(CardFixture cards, PinHostFixture host)
        {
            _cards = cards;
            _host = host;
            _cards.InsertCards();
            // Resets the PIN, because WriteWithoutPinOrMatchingKeyFails sets it to null.
            TestPinProvider.Pin = CardFixture.UserPin;
        }

        /// <summary>
        /// For example, the certificate bytes 0x30 0x82 give the Base64 text "MII=", whose UTF-8
        /// bytes encode in Base64 to "TUlJPQ==".
        /// </summary>
        private HttpResponseMessage Write(string cardNumber, int middlewareId, byte[] certificate)
        {
            // CertBase64 is Base64 of the UTF-8 of the Base64 DER, as the service decodes it.
            var certBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(Convert.ToBase64String(certificate)));
            return _host.PostToken("writeCertificateOnCard",
                new WriteCertRequestDto { CardNumber = cardNumber, MiddlewareId = middlewareId, CertBase64 = certBase64, CertificateTypeId = 1 });
        }

        private HttpResponseMessage Find(int middlewareId, byte[] certificate)
        {
            return _host.PostToken("getClientCertificateInfo",
                new ClientCertificateInfoRequestDto { MiddlewareId = middlewareId, CertificateSerialNumber = new X509Certificate2(certificate).SerialNumber });
        }

        [Fact]
        public void NxpCertificateReplacesTheOneOfItsKey()
        {
            // A new certificate for the key already on the NXP card, so writing it should replace
            // the existing certificate.
            var renewed = Pki.Issue("CN=Jan Kowalski", _cards.NxpRsaKey);

            Assert.True((bool)Write(_cards.NxpCardNumber, 2, renewed).Json()["isSuccess"]);

            Assert.Equal(_cards.NxpReader, (string)Find(2, renewed).Json()["cardReader"]);
            // After the write, the old certificate's serial number is no longer found on the card.
            Find(2, _cards.NxpCertificate).AssertFails(new NoCertificateOnCardException().Message);
        }

        [Fact]
        public void SigManCertificatesAreWrittenForEcAndRsaKeys()
        {
            // The EC key and the RSA key are tried in turn, and each write must be accepted and
            // then found on the SigMan card.
            foreach (AsymmetricKeyParameter key in new AsymmetricKeyParameter[] { _cards.SigManEcKey, _cards.SigManRsaKey })
            {
                var certificate = Pki.Issue("CN=Anna Nowak", key);

                Assert.True((bool)Write(_cards.SigManCardNumber, 4, certificate).Json()["isSuccess"]);

                Assert.Equal(_cards.SigManCardNumber, (string)Find(4, certificate).Json()["cardNumber"]);
            }

            // The certificate of another key, whose id differs only in bytes that are not text, stays.
            Assert.Equal(_cards.SigManCardNumber, (string)Find(4, _cards.SigManOtherCertificate).Json()["cardNumber"]);
        }

        [Fact]
        public void WriteWithoutPinOrMatchingKeyFails()
        {
            var certificate = Pki.Issue("CN=Jan Kowalski", _cards.NxpRsaKey);
            // With a null PIN, the provider throws as soon as the service asks for the PIN.
            TestPinProvider.Pin = null;

            var response = Write(_cards.NxpCardNumber, 2, certificate).Json();
            // A missing PIN still gives a 200 answer, with isSuccess false and the exception's
            // message in errorMessage.
            Assert.False((bool)response["isSuccess"]);
            Assert.Equal(new NoPinGivenException().Message, (string)response["errorMessage"]);

            TestPinProvider.Pin = CardFixture.UserPin;
            // A certificate for a fresh key that is not on the card gives a 500 with the service's
            // fixed failure text instead.
            Write(_cards.NxpCardNumber, 2, Pki.Issue("CN=Jan Kowalski", Pki.NewRsaKey().Public))
                .AssertFails("Wystąpił błąd w trakcie osadzania odnowionego certyfikatu na kartę. Prosimy o kontakt z infolinią.");
        }
    }
}
