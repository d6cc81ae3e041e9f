/*
 * Represents the card in one named reader and routes each operation through the IPkcs11Middleware
 * it was given. That middleware lists the reader's slots and performs the writes. To store a
 * certificate, the card searches the slots for a key whose public key matches the certificate's,
 * then passes that key to the middleware. The SigMan path does the same, but its search also
 * accepts EC keys. Certificates are gathered from all slots.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class MiddlewareCard
    {
        private readonly IPkcs11Middleware _middleware;
        private readonly string _readerName;

        public MiddlewareCard(IPkcs11Middleware middleware, string readerName)
        {
            _middleware = middleware;
            _readerName = readerName;
        }

        /// <summary>
        /// Evaluated on each access, so every call asks the middleware for the slot list again
        /// instead of reusing an earlier one.
        /// </summary>
        private List<MiddlewareSlot> Slots => _middleware.GetSlots(_readerName);

        public string GetSerialNumber()
        {
            return _middleware.GetCardSerialNumber(_readerName);
        }

        public void WriteCertificate(X509Certificate2 x509Certificate, IPinProvider pinProvider, CardMiddlewareType cardType, ApplicationType applicationType)
        {
            // The certificate's public key bytes are compared against each key's DER-encoded RSA
            // public key in the slot search.
            var publicKey = x509Certificate.GetPublicKey();
            var key = FindMatchingKey(publicKey);
            _middleware.WriteCertificate(key, x509Certificate, pinProvider, cardType, applicationType);
        }

        public void WriteCertificateSigMan(X509Certificate2 x509Certificate, IPinProvider pinProvider, CardMiddlewareType cardType, ApplicationType applicationType)
        {
            var publicKey = x509Certificate.GetPublicKey();
            var key = FindMatchingKeySigMan(publicKey, cardType);
            _middleware.WriteCertificateSigMan(key, x509Certificate, pinProvider, cardType, applicationType);
        }

        public List<X509Certificate2> GetCertificates()
        {
            var allCertificates = new List<X509Certificate2>();
            // Certificates from all slots are concatenated in slot order, and an empty slot list
            // gives an empty list.
            foreach (var slot in Slots)
            {
                var currentSlotCertificates = slot.GetCertificates();
                allCertificates.AddRange(currentSlotCertificates);
            }

            return allCertificates;
        }

        /// <summary>
        /// Returns the first match in slot order. It throws PublicKeyNotFoundException when no slot
        /// holds a matching key, so WriteCertificate never hands null to the middleware.
        /// </summary>
        private MiddlewareKey FindMatchingKey(byte[] publicKey)
        {
            foreach (var middlewareSlot in Slots)
            {
                var key = middlewareSlot.FindMatchingKeyOrDefault(publicKey);
                if (key != null)
                {
                    return key;
                }
            }

            throw new PublicKeyNotFoundException();
        }

        /// <summary>
        /// Works like FindMatchingKey, but each slot uses the SigMan search, which compares both
        /// RSA keys and elliptic curve keys.
        /// </summary>
        private MiddlewareKeyMultiType FindMatchingKeySigMan(byte[] publicKey, CardMiddlewareType middlewareType)
        {
            foreach (var middlewareSlot in Slots)
            {
                var key = middlewareSlot.FindMatchingKeyOrDefaultSigMan(publicKey, middlewareType);
                if (key != null)
                {
                    return key;
                }
            }

            throw new PublicKeyNotFoundException();
        }
    }
}
