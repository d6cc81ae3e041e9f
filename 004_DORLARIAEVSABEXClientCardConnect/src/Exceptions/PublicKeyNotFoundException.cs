/*
 * Error with no arguments, carrying the localized resource message for a public key that could not
 * be found.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class PublicKeyNotFoundException : MiddlewareException
    {
        public PublicKeyNotFoundException() : base(Resources.PublicKeyNotFoundException)
        {
        }
    }
}
