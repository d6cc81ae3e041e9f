/*
 * Business error for a wrong PIN, its message taken from the Exception_BadPin resource.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions
{
    public class BadPinException : BusinessException
    {
        public BadPinException() : base(Resources.Exception_BadPin)
        {
        }
    }
}
