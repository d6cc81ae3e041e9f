/*
 * Wraps a WinSCard return code: the code's text goes into the localized message, and the raw value
 * stays in ApiResult so callers can test it without parsing text.
 */
using System;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.WinSCard;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class WinScardException : MiddlewareException
    {
        public WinScardException(SCardReturnCode apiResult) : base(String.Format(Resources.WinScardException, apiResult.ToString()))
        {
            ApiResult = apiResult;
        }

        public SCardReturnCode ApiResult { get; }

    }
}
