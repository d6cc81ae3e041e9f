/*
 * Error with no arguments, using the localized resource message for a user PIN that must be
 * changed.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class UserPinNeedToBeChangedException : MiddlewareException
    {
        public UserPinNeedToBeChangedException() : base(Resources.UserPinNeedToBeChangedException)
        {
        }
    }
}
