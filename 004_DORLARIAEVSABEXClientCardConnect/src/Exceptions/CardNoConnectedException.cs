/*
 * Signals that no card is connected, with its message taken from the project's resource strings.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class CardNoConnectedException : MiddlewareException
    {
        public CardNoConnectedException() : base(Resources.CardNoConnectedException)
        {
        }
    }
}
