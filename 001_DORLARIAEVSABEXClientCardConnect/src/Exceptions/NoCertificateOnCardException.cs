/*
 * Business error for a card lacking the requested certificate; text comes from the
 * Exception_NoCertificateOnCard resource.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions
{
    public class NoCertificateOnCardException : BusinessException
    {
        public NoCertificateOnCardException() : base(Resources.Exception_NoCertificateOnCard)
        {
        }
    }
}
