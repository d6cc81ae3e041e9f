/*
 * Pairs a reader name with the supported card detected in it, and creates the MiddlewareCard for
 * that reader on first request.
 */
using System;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class MiddlewareReader
    {
        private readonly Func<SupportedCard, IPkcs11Middleware> _getMiddlewareFunc;
        private MiddlewareCard _cardCache;

        public MiddlewareReader(string reader, SupportedCard card, Func<SupportedCard, IPkcs11Middleware> getMiddlewareFunc)
        {
            _getMiddlewareFunc = getMiddlewareFunc;
            Name = reader;
            SupportedCard = card;
        }

        public string Name { get; }

        public SupportedCard SupportedCard { get; }

        public MiddlewareCard GetCard()
        {
            if (_cardCache == null)
            {
                // The middleware is resolved from the supported card only once. Later calls return
                // the same MiddlewareCard without calling the factory again.
                var middleware = _getMiddlewareFunc(SupportedCard);
                _cardCache = new MiddlewareCard(middleware, Name);
            }

            return _cardCache;
        }
    }
}
