/*
 * Unit tests for rules that need no HTTP host: card-type to middleware mapping, lookup in the
 * supported-card list, choice of vendor provider, checking of JWT signatures against Pki's request
 * certificate, and log formatting that hides [SensitiveData] properties. The assembly attribute
 * below turns off parallel runs for every test class. These classes share certificate stores, and
 * two classes each start a HostFixture at the same configured address.
 */
using System;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Helpers;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Attributes;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Helpers;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Extensions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.Pkcs11VendorSpecificFunctions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClientCardConnector.Tests
{
    public class RulesTests
    {
        [Fact]
        public void CardTypeMapsToItsMiddleware()
        {
            Assert.Equal(CardMiddlewareType.None, EvsabexCardType.None.ToCardMiddlewareType());
            Assert.Equal(CardMiddlewareType.Nxp, EvsabexCardType.NXPCard.ToCardMiddlewareType());
            Assert.Equal(CardMiddlewareType.SigMan, EvsabexCardType.SigillumEc.ToCardMiddlewareType());
            // An integer cast that the mapping has no case for must throw rather than fall back to
            // None.
            Assert.Throws<ArgumentOutOfRangeException>(() => ((EvsabexCardType)1).ToCardMiddlewareType());
        }

        [Fact]
        public void SupportedCardListFindsCardsByAtrAndMiddleware()
        {
            var list = new DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList.SupportedCardList();

            // One Nxp ATR plus three SigMan ATRs accounts for all four, so the list holds no
            // entries for any other middleware.
            Assert.Equal(new[] { "3BDC18FF8191FE1FC38073C821136605036351000250" }, list.GetAtrs(CardMiddlewareType.Nxp));
            Assert.Equal(3, list.GetAtrs(CardMiddlewareType.SigMan).Length);
            Assert.Equal(4, list.GetAtrs().Length);

            var card = list.GetByAtr("3b86800153494749434c1c");
            Assert.Equal(CardMiddlewareType.SigMan, card.MiddlewareType);
            // FullPath is expected to equal the bare PKCS#11 file name, with no directory prefix
            // added.
            Assert.Equal(card.Pkcs11FileName, card.FullPath);

            var error = Assert.Throws<AtrNotRecognizedException>(() => list.GetByAtr("3B00"));
            // The message is compared verbatim, so it must match the exception's text character
            // for character.
            Assert.Equal("The Provided Atr is not recoginzed by Supported Card List.", error.Message);
        }

        [Fact]
        public void VendorProviderFollowsMiddlewareType()
        {
            var factory = new VendorSpecificFunctionsProviderFactory();

            Assert.IsType<NxpSpecificFunctionsProvider>(factory.Get(CardMiddlewareType.Nxp));
            Assert.IsType<SigManSpecificFunctionsProvider>(factory.Get(CardMiddlewareType.SigMan));
            // None has no provider and must be rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => factory.Get(CardMiddlewareType.None));
        }

        [Fact]
        public void RequestTokensMustBeSignedByTheRequestCertificate()
        {
            var request = new ClientCertificateInfoRequestDto { MiddlewareId = 2, CertificateSerialNumber = "0A" };

            // Calling Pki runs its static constructor, which installs the request certificate
            // before the token is decoded.
            Assert.Equal("0A", JWTHelper.DecodeJWTToken<ClientCertificateInfoRequestDto>(Pki.Token(request)).CertificateSerialNumber);

            // This key belongs to no stored certificate, so a token signed with it must fail
            // signature checking inside DecodeJWTToken.
            var otherKey = new System.Security.Cryptography.RSACryptoServiceProvider(2048);
            var forged = Jose.JWT.Encode(Newtonsoft.Json.JsonConvert.SerializeObject(request), otherKey, Jose.JwsAlgorithm.RS256);
            Assert.Throws<Jose.IntegrityException>(() => JWTHelper.DecodeJWTToken<ClientCertificateInfoRequestDto>(forged));
        }

        private class Credentials
        {
            public string Login { get; set; }

            [SensitiveData]
            public string Pin { get; set; }
        }

        [Fact]
        public void LogParametersLeaveOutSensitiveData()
        {
            // The arguments are a string, an int, a null and an object; the expected prefix shows
            // them joined with ", " and the null rendered as empty text.
            var text = ReflectionHelper.GetLogProperties("reader", 2, null, new Credentials { Login = "jan", Pin = "1111" });

            Assert.StartsWith("reader, 2, , ", text);
            Assert.Contains("Login=jan", text);
            // Pin carries [SensitiveData], so its value must not appear anywhere in the output.
            Assert.DoesNotContain("1111", text);
        }
    }
}
