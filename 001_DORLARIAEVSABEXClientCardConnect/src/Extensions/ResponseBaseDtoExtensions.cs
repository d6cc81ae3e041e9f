/*
 * Fluent helpers that mark a response failed and return the same instance, keeping its derived
 * type so callers can write return new WriteCertResponseDto().WithWrongCardError(); in one
 * expression.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Extensions
{
    public static class ResponseBaseDtoExtensions
    {
        public static TResponse WithError<TResponse>(this TResponse response, string errorMessage) where TResponse : ResponseBaseDto
        {
            // A null response throws NullReferenceException here, before any flag changes.
            response.ErrorMessage = errorMessage;
            response.IsSuccess = false;

            return response;
        }

        public static TResponse WithWrongCardError<TResponse>(this TResponse response)
            where TResponse : ResponseBaseDto
        {
            return WithError(response, Resources.Exception_WrongCardInReader);
        }
    }
}
