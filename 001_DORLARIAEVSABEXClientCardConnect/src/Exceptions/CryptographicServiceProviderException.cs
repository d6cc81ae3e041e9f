/*
 * Business error for a cryptographic service provider failure; message comes from the
 * Exception_CryptographicServiceProviderException resource.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions
{
    public class CryptographicServiceProviderException : BusinessException
    {
        public CryptographicServiceProviderException() : base(Resources.Exception_CryptographicServiceProviderException)
        {
        }
    }
}
