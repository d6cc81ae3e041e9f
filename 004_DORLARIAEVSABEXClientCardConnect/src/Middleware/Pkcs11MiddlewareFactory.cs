/*
 * Creates a Pkcs11Middleware for a supported card. One PKCS#11 adapter is cached per card FullPath
 * and shared by every middleware for that path, while each call gets a new vendor-specific
 * provider for the card's middleware type. Disposing the factory disposes all cached adapters.
 */
using System;
using System.Collections.Concurrent;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware
{
    public sealed class Pkcs11MiddlewareFactory : IPkcs11MiddlewareFactory, IDisposable
    {
        private readonly IVendorSpecificFunctionsProviderFactory _vendorSpecificFunctionProviderFactory;
        private readonly IPkcs11AdapterFactory _pkcs11AdapterFactory;

        /// <summary>
        /// Adapters are keyed by SupportedCard.FullPath and stay here until Dispose.
        /// </summary>
        private readonly ConcurrentDictionary<string, IPkcs11Adapter> _adapters = new ConcurrentDictionary<string, IPkcs11Adapter>();
        public Pkcs11MiddlewareFactory(IVendorSpecificFunctionsProviderFactory vendorSpecificFunctionProviderFactory, IPkcs11AdapterFactory pkcs11AdapterFactory)
        {
            _vendorSpecificFunctionProviderFactory = vendorSpecificFunctionProviderFactory;
            _pkcs11AdapterFactory = pkcs11AdapterFactory;
        }

        public IPkcs11Middleware Get(SupportedCard card)
        {
            // The lock keeps concurrent calls from creating a second adapter for the same path,
            // which GetOrAdd alone would drop without disposing it.
            IPkcs11Adapter pkcs11;
            lock (_adapters)
            {
                pkcs11 = _adapters.GetOrAdd(card.FullPath, _pkcs11AdapterFactory.Get);
            }
            var vendorSpecificFunctionsProvider = _vendorSpecificFunctionProviderFactory.Get(card.MiddlewareType);
            return new Pkcs11Middleware(pkcs11, vendorSpecificFunctionsProvider);
        }

        public void Dispose()
        {
            foreach (var adapter in _adapters.Values)
            {
                adapter.Dispose();
            }

            // After Clear, a later Get for the same path creates a new adapter instead of
            // returning a disposed one.
            _adapters.Clear();
        }
    }
}
