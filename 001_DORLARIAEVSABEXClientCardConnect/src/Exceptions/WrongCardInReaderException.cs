/*
 * Business error for an unexpected card in the reader; message from the
 * Exception_WrongCardInReader resource.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions
{
    using DORLARIA.EVSABEX.ClientCardConnector.Common.Properties;

    public class WrongCardInReaderException : BusinessException
    {
        public WrongCardInReaderException() : base(Resources.Exception_WrongCardInReader)
        {
        }
    }
}
