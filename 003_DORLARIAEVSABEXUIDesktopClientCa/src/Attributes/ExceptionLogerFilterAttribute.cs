/*
 * A Web API exception filter. When an action throws, it logs the exception together with request
 * properties gathered by ReflectionHelper. It then replaces the response. The container holds one
 * shared instance with an injected ILogger, and AddFilters registers it globally.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http.Filters;
using NLog;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Helpers;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Attributes
{
    /// <summary>
    /// Filter catches every exception and logs it with error severity
    /// </summary>
    [AttributeUsage(validOn: (AttributeTargets.Class | AttributeTargets.Method))]
    public class ExceptionLogerFilterAttribute : ExceptionFilterAttribute
    {
        private readonly ILogger _logger;

        public ExceptionLogerFilterAttribute(ILogger logger)
        {
            _logger = logger;
        }
        
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            var requestProperties = ReflectionHelper.GetLogProperties(actionExecutedContext.Request);

            _logger.Error(
                $"SERVER ERROR: {actionExecutedContext.Exception}; REQUEST: {requestProperties}");

            // Setting Response ends the exception's propagation. The client gets status 500 with
            // only the exception message as plain text, not a JSON DTO.
            actionExecutedContext.Response = new HttpResponseMessage
            {
                StatusCode = HttpStatusCode.InternalServerError,
                Content = new StringContent(actionExecutedContext.Exception.Message)
            };
        }
    }
}
