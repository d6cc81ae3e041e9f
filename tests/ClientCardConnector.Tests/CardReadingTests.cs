/*
 * Requests sends each call to the host as a POST under "api/", with a signed token as the JSON
 * body. Json then insists on a 200 answer before parsing it, and AssertFails insists on a 500
 * whose body is exactly the expected message. CardReadingTests shares one card fixture and one
 * host across its tests. It restores both cards in its constructor, because xUnit builds a new
 * instance for each test and some tests rewrite or clear the reader list.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ClientCardConnector.Tests
{
    public static class Requests
    {
        /// <summary>Posts the request as a signed token in a JSON string body, as the shop page does.</summary>
        public static HttpResponseMessage PostToken(this HostFixture host, string route, object request)
        {
            // The body is the JSON serialization of whatever Pki.Token returns for the request
            // object.
            return host.Send(HttpMethod.Post, "api/" + route, jsonBody: JsonConvert.SerializeObject(Pki.Token(request)));
        }

        public static JObject Json(this HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The status is checked first, so an error body is reported as a wrong status instead
            // of failing to parse as JSON.
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        public static void AssertFails(this HttpResponseMessage response, string message)
        {
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            // The whole body is compared with the exception's message, so a failure must come back
            // as that bare text with nothing added.
            Assert.Equal(message, response.Content.ReadAsStringAsync().Result);
        }
    }

    /// <summary>The reading jobs, through the host started as App starts it.</summary>
    public class CardReadingTests : IClassFixture<CardFixture>, IClassFixture<HostFixture>
    {
        private readonly CardFixture _cards;
        private readonly HostFixture _host;
        private readonly X509Certificate2 _certificate;

        public CardReadingTests(CardFixture cards, HostFixture host)
        {
            _cards = cards;
            _host = host;
            // This undoes the reader changes made by an earlier test in this class, such as an
            // empty list or a SigMan ATR in the NXP reader.
            _cards.InsertCards();
            // The certificate's SerialNumber is the hex string that the requests send and that the
            // answer must echo back.
            _certificate = new X509Certificate2(cards.NxpCertificate);
        }

        [Fact]
        public void ClientCertificateInfoNamesTheCertificateAndItsCard()
        {
            var info = _host.PostToken("getClientCertificateInfo",
                new ClientCertificateInfoRequestDto { MiddlewareId = 2, CertificateSerialNumber = _certificate.SerialNumber }).Json();

            Assert.True((bool)info["isSuccess"]);
            Assert.Equal(_certificate.SerialNumber, (string)info["certificateSerialNumber"]);
            Assert.Equal("Jan Kowalski", (string)info["certificateName"]);
            Assert.Equal(_certificate.Thumbprint, (string)info["certificateThumbprint"]);
            Assert.Equal(_cards.NxpReader, (string)info["cardReader"]);
            Assert.Equal(_cards.NxpCardNumber, (string)info["cardNumber"]);

            // A serial number that is not on the card must fail with the
            // NoCertificateOnCardException message, not with an empty success.
            _host.PostToken("getClientCertificateInfo", new ClientCertificateInfoRequestDto { MiddlewareId = 2, CertificateSerialNumber = "0102" })
                .AssertFails(new NoCertificateOnCardException().Message);
        }

        [Fact]
        public void CertificateBySerialNumberNeedsTheRightCard()
        {
            var request = new CertificateRequestDto
            {
                ReaderName = _cards.NxpReader, MiddlewareId = 2, CardNumber = _cards.NxpCardNumber, CertificateSerialNumber = _certificate.SerialNumber
            };

            var response = _host.PostToken("getCertificateBySerialNumber", request).Json();
            Assert.True((bool)response["isSuccess"]);
            // The certificate comes back as an object whose RawData is the DER encoded in Base64,
            // and it must match the stored bytes exactly.
            Assert.Equal(_certificate.RawData, Convert.FromBase64String((string)response["certificate"]["RawData"]));

            // The reader is right but the card number is the other card's, which must count as the
            // wrong card.
            request.CardNumber = _cards.SigManCardNumber;
            _host.PostToken("getCertificateBySerialNumber", request).AssertFails(new WrongCardInReaderException().Message);

            // A SigMan card put into the same reader is no longer the NXP card asked for.
            Environment.SetEnvironmentVariable("WINSCARD_READERS", $"{_cards.NxpReader}={CardFixture.SigManAtr}");
            // With the NXP card number restored, the reader now reports the SigMan ATR. This
            // override stays in force until the next test's constructor inserts both cards again.
            request.CardNumber = _cards.NxpCardNumber;
            _host.PostToken("getCertificateBySerialNumber", request).AssertFails(new WrongCardInReaderException().Message);
        }

        [Fact]
        public void NoReadersIsReported()
        {
            // This clears the reader list; the constructor of the next test puts both cards back.
            _cards.RemoveReaders();

            _host.PostToken("getClientCertificateInfo", new ClientCertificateInfoRequestDto { MiddlewareId = 2, CertificateSerialNumber = _certificate.SerialNumber })
                .AssertFails("No reader available or Card may not be inserted.");
        }
    }
}
