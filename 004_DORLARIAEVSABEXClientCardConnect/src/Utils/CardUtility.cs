/*
 * Answers card questions by reader name. It lists readers holding supported cards of a requested
 * type, reads a card's number, type and certificates, finds the reader holding a given card
 * number, and writes certificates to a card. Each per-reader call first reads the card's current
 * ATR through the WinSCard middleware and looks up its entry in the supported-card list. It then
 * gets or refreshes a cached MiddlewareReader, whose card does the PKCS#11 work using the PKCS#11
 * middleware factory. The PIN provider is passed to the card only for writes.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Extensions;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Extensions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList;

#endregion

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Utils
{
    public sealed class CardUtility : ICardUtility
    {
        #region Private fields

        private readonly IWinSCardMiddleware _winSCardMiddleware;
        private readonly IPkcs11MiddlewareFactory _pkcs11MiddlewareFactory;
        private readonly ISupportedCardList _supportedCardList;
        private readonly IPinProvider _pinProvider;
        /// <summary>
        /// Reader objects are cached by reader name for the lifetime of this instance, each while
        /// its reader holds a card of the same supported-card entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, MiddlewareReader> _middlewareReaderCache =
            new ConcurrentDictionary<string, MiddlewareReader>();

        #endregion

        #region Constructors

        public CardUtility(ISupportedCardList supportedCardList, IPinProvider pinProvider, IPkcs11MiddlewareFactory pkcs11MiddlewareFactory, IWinSCardMiddleware winSCardMiddleware)
        {
            _supportedCardList = supportedCardList;
            _pinProvider = pinProvider;
            _pkcs11MiddlewareFactory = pkcs11MiddlewareFactory;
            _winSCardMiddleware = winSCardMiddleware;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reader objects here only check each ATR against the list and supply names; they are not
        /// cached. A reader whose ATR has no entry makes GetByAtr throw AtrNotRecognizedException,
        /// which ends the whole listing.
        /// </summary>
        public List<string> GetAllReaders(EvsabexCardType evsabexCardType)
        {
            CardMiddlewareType cardType = evsabexCardType.ToCardMiddlewareType();
            string[] atrs = _supportedCardList.GetAtrs(cardType);

            IList<MiddlewareReader> readers = _winSCardMiddleware.GetReaders(atrs)
                .Select(r => new MiddlewareReader(r.ReaderName, _supportedCardList.GetByAtr(r.CardAtr), card => _pkcs11MiddlewareFactory.Get(card))).ToList();

            var result = new List<string>();
            foreach (MiddlewareReader r in readers)
                result.Add(r.Name);

            return result;
        }

        /// <summary>
        /// Each call re-reads the ATR and may replace the cached reader before reading the serial
        /// number.
        /// </summary>
        public string GetCardNumber(string readerName)
        {
            MiddlewareCard middlewareCard = GetMiddlewareCard(readerName);
            return middlewareCard.GetSerialNumber();
        }

        /// <summary>
        /// The type comes from the list entry matching the card's ATR, not from the card itself. It
        /// is the enum default if the provider name does not parse.
        /// </summary>
        public CardMiddlewareType GetCardType(string readerName)
        {
            MiddlewareReader reader = GetMiddlewareReader(readerName);
            return reader.SupportedCard.MiddlewareType;
        }

        public List<CertificateInfoDto> GetCertificateInfos(string readerName)
        {
            var result = GetMiddlewareCard(readerName).GetCertificates()
                .Select(cert => cert.ToCertificateInfoDto()).ToList();
            return result;
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive against X509Certificate2.SerialNumber's hex
        /// string, so callers must pass that exact form. The result is null when no certificate
        /// matches.
        /// </summary>
        public X509Certificate2 GetCertificateBySerialNumber(string readerName, string certificateSerialNumber)
        {
            return GetMiddlewareCard(readerName).GetCertificates()
                .FirstOrDefault(cert => cert.SerialNumber == certificateSerialNumber);
        }

        /// <summary>
        /// Throws CardNotFoundException when no supported reader holds the card.
        /// </summary>
        public string GetReaderNameByCardNumber(string cardNumber)
        {
            var reader = GetMiddlewareReaderByCardNumber(cardNumber);
            return reader.Name;
        }

        /// <summary>
        /// Invalid certificate bytes make the X509Certificate2 constructor throw before the card is
        /// touched. The card type is taken from the caller, not from the reader's entry.
        /// </summary>
        public void WriteCertificate(string readerName, byte[] certificate, CardMiddlewareType cardType, ApplicationType applicationType)
        {
            MiddlewareCard card = GetMiddlewareCard(readerName);
            var dotNetCertificate = new X509Certificate2(certificate);
            card.WriteCertificate(dotNetCertificate, _pinProvider, cardType, applicationType);
        }

        /// <summary>
        /// Same flow as WriteCertificate, but it ends in the card's WriteCertificateSigMan.
        /// </summary>
        public void WriteCertificateSigMan(string readerName, byte[] certificate, CardMiddlewareType cardType, ApplicationType applicationType)
        {
            MiddlewareCard card = GetMiddlewareCard(readerName);
            var dotNetCertificate = new X509Certificate2(certificate);
            card.WriteCertificateSigMan(dotNetCertificate, _pinProvider, cardType, applicationType);
        }

        #endregion

        #region Private methods

        private MiddlewareCard GetMiddlewareCard(string readerName)
        {
            MiddlewareReader reader = GetMiddlewareReader(readerName);
            return reader.GetCard();
        }

        private MiddlewareReader GetMiddlewareReader(string readerName)
        {
            // The card's ATR is read on each call; a card of another supported type swapped into
            // the reader replaces the cached reader, so its own entry and library are used.
            MiddlewareReader current = GetMiddlewareReaderNoCache(readerName);
            // Example: "R1" is cached with entry A. If A is read again, the cached reader and its
            // state are kept; if a card with entry B is read, the new reader replaces it. Entries
            // are compared by reference, which works because the list always returns its own
            // instances.
            return _middlewareReaderCache.AddOrUpdate(readerName, current,
                (name, cached) => cached.SupportedCard == current.SupportedCard ? cached : current);
        }

        private MiddlewareReader GetMiddlewareReaderNoCache(string readerName)
        {
            string cardAtr = _winSCardMiddleware.GetCardAtr(readerName);
            // An unsupported ATR throws here, before the cache is touched.
            SupportedCard supportedCard = _supportedCardList.GetByAtr(cardAtr);

            return new MiddlewareReader(readerName, supportedCard, _pkcs11MiddlewareFactory.Get);
        }

        private MiddlewareReader GetMiddlewareReaderByCardNumber(string cardNumber)
        {
            string[] atrs = _supportedCardList.GetAtrs();
            // Reads the number of each reader holding any supported card, in order, and stops at
            // the first case-insensitive match. Each GetCardNumber call also refreshes that
            // reader's cache entry.
            foreach (var reader in _winSCardMiddleware.GetReaders(atrs))
            {
                string readerCardNumber = GetCardNumber(reader.ReaderName);
                if (cardNumber.Equals(readerCardNumber, StringComparison.InvariantCultureIgnoreCase))
                {
                    return GetMiddlewareReader(reader.ReaderName);
                }
            }

            throw new CardNotFoundException(cardNumber);
        }

        #endregion
    }
}
