/*
 * Error naming the reader that could not be found, formatted into the localized resource message.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class ReaderNotFoundException : MiddlewareException
    {
        public ReaderNotFoundException(string readerName) : base(string.Format(Resources.ReaderNotFoundException, readerName))
        {
        }
    }
}
