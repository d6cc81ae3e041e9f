/*
 * Base for responses: the protected constructor allows only derived instances, and IsSuccess
 * starts true.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class ResponseBaseDto
    {
        protected ResponseBaseDto()
        {
        }

        public string ErrorMessage { get; set; }

        public bool IsSuccess { get; set; } = true;
    }
}
