/*
 * A message handler that sits in front of every Web API request. Paths starting with /test go
 * straight through. Any other request needs an Origin header whose host is in AllowedOrigins, or
 * it gets a 403. OPTIONS preflight requests are answered here with 200 and never reach a
 * controller. Other requests go on to routing. Both kinds of response get
 * Access-Control-Allow-Origin set to the caller's own origin.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Handlers
{
    public class ClientCardConnectorRequestHandler : DelegatingHandler
    {
        private static readonly string[] AllowedOrigins = {
            "store.example"
        };
        
        private const string AccessControlAllowOriginHeaderName = "Access-Control-Allow-Origin";
        private const string AccessControlAllowHeadersName = "Access-Control-Allow-Headers";

        private const string AllowedContentType = "Content-Type";
        private const string OriginHeaderName = "Origin";
        
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (IsTestRequest(request))
            {
                return await HandleRequest(request, cancellationToken).ConfigureAwait(false);
            }

            var origin = GetOrigin(request);
            // Throws HttpResponseException(403) before any routing happens, and Web API turns it
            // into the response.
            VerifyOrigin(origin);
            HttpResponseMessage response;

            //OPTIONS preflight request
            if (request.Method == HttpMethod.Options)
            {
                response = new HttpResponseMessage(HttpStatusCode.OK);
                // Lets the browser send a Content-Type header on the real request, which JSON
                // POSTs need.
                response.Headers.Add(AccessControlAllowHeadersName, AllowedContentType);
            }
            else
            {
                response = await HandleRequest(request, cancellationToken).ConfigureAwait(false);
            }
            
            // Echoes the origin that was just verified back to the caller instead of a wildcard.
            response.Headers.Add(AccessControlAllowOriginHeaderName, origin);
            
            return response;
        }
        
        private static bool IsTestRequest(HttpRequestMessage request)
        {
            // A prefix match on the path, so any path beginning with "/test" skips the origin
            // check and gets no CORS header.
            return request.RequestUri.LocalPath.StartsWith("/test");
        }
        
        private static string GetOrigin(HttpRequestMessage request)
        {
            string origin = null;
            // With no Origin header, origin stays null.
            if (request.Headers.TryGetValues(OriginHeaderName, out var origins))
            {
                origin = origins.FirstOrDefault();
            }

            return origin;
        }

        private static void VerifyOrigin(string origin)
        {
            // Uri.TryCreate returns false for null or relative text, so a missing or malformed
            // origin is rejected the same way as a host that is not on the list.
            if (!(Uri.TryCreate(origin, UriKind.Absolute, out var originUri)
                  && AllowedOrigins.Contains(originUri.Host, StringComparer.InvariantCultureIgnoreCase)))
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }
        }

        private async Task<HttpResponseMessage> HandleRequest(HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
    }
}
