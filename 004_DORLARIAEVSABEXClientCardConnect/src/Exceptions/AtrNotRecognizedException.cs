/*
 * Thrown for an unrecognized card ATR; the ATR is formatted into the localized resource message.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class AtrNotRecognizedException : MiddlewareException
    {
        public AtrNotRecognizedException(string atr) : base(string.Format(Resources.AtrNotRecognizedException, atr))
        {
        }
    }
}
