/*
 * Error for a card number that cannot be found, with the number formatted into the localized
 * resource message.
 */
using System;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class CardNotFoundException : MiddlewareException
    {
        public CardNotFoundException(string cardNumber) : base(String.Format(Resources.CardNotFoundException, cardNumber))
        {
        }
    }
}
