/*
 * GetReaders takes an ATR array and returns pairs of reader name and ATR; GetCardAtr reads the ATR
 * in one named reader.
 */
using System.Collections.Generic;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface IWinSCardMiddleware
    {
        string GetCardAtr(string readerName);
        List<ReaderNameAtr> GetReaders(string[] atrs);
    }
}
