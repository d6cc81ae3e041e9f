/*
 * Error with no arguments, whose message comes straight from resources and covers both an
 * unresponsive card and no available readers.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class CardUnresponsiveOrNoReadersAvailableException : MiddlewareException
    {
        public CardUnresponsiveOrNoReadersAvailableException() : base(Resources.CardUnresponsiveOrNoReadersAvailableException)
        {
        }
    }
}
