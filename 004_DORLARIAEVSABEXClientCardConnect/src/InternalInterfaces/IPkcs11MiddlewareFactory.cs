/*
 * Chooses the PKCS#11 middleware implementation for a card entry from the supported card list.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface IPkcs11MiddlewareFactory
    {
        IPkcs11Middleware Get(SupportedCard card);
    }
}
