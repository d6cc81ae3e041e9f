/*
 * Catalogue of supported cards keyed by ATR: all ATRs, the ATRs for one middleware type, or the
 * card entry for one ATR; the ATR arrays fit IWinSCardMiddleware.GetReaders.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface ISupportedCardList
    {
        string[] GetAtrs();
        string[] GetAtrs(CardMiddlewareType middlewareType);
        SupportedCard GetByAtr(string atr);
    }
}
