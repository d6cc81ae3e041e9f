/*
 * Business error for a missing PIN, with its message from the Exception_NoPinGiven resource.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions
{
    using DORLARIA.EVSABEX.ClientCardConnector.Common.Properties;

    public class NoPinGivenException : BusinessException
    {
        public NoPinGivenException() : base(Resources.Exception_NoPinGiven)
        {
        }
    }
}
