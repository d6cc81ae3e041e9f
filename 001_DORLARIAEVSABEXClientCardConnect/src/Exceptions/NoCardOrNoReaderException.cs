/*
 * Business error for a missing card or reader, with text from the Exception_NoCardOrNoReader
 * resource.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions
{
    public class NoCardOrNoReaderException : BusinessException
    {
        public NoCardOrNoReaderException() : base(Resources.Exception_NoCardOrNoReader)
        {
        }
    }
}
