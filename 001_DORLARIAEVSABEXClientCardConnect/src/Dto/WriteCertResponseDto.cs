/*
 * Result of a certificate write; adds nothing to ResponseBaseDto's success and error fields.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class WriteCertResponseDto : ResponseBaseDto
    {
    }
}
