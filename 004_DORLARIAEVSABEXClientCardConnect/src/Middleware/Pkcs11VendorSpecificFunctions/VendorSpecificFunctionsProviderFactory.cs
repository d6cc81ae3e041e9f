/*
 * Picks the vendor-specific provider for a card middleware type and creates a new instance on
 * every call. The provider answers which key class to search, which application a token belongs
 * to, which object templates to use, and how to clean up a key after a certificate write.
 */
using System;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.Pkcs11VendorSpecificFunctions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.Pkcs11VendorSpecificFunctions
{
    public class VendorSpecificFunctionsProviderFactory : IVendorSpecificFunctionsProviderFactory
    {
        public IVendorSpecificFunctionsProvider Get(CardMiddlewareType middlewareType)
        {
            switch (middlewareType)
            {
                case CardMiddlewareType.Nxp:
                {
                    return new NxpSpecificFunctionsProvider();
                }
                case CardMiddlewareType.SigMan:
                {
                    return new SigManSpecificFunctionsProvider();
                }
                default:
                {
                    // Any middleware type other than Nxp or SigMan is rejected here, so a new
                    // type needs its own case.
                    throw new ArgumentOutOfRangeException(nameof(middlewareType), middlewareType, null);
                }
            }
        }
    }
}
