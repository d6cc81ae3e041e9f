/*
 * Selects the vendor-specific hook set that applies to a given card middleware type.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface IVendorSpecificFunctionsProviderFactory
    {
        IVendorSpecificFunctionsProvider Get(CardMiddlewareType middlewareType);
    }
}
