/*
 * HostFixture starts the OWIN web host in-process at the BaseAddress read from the web host
 * assembly's own configuration file. It gives tests an HttpClient and a Send helper that adds an
 * Origin header (the allowed origin by default) and an optional JSON body. WebHostTests shares one
 * host across its tests. It checks the loopback address, the test route without an origin, origin
 * filtering and CORS headers, answers to preflight requests, and that a failed request is logged
 * with its message and request line. The protected constructor lets a subclass supply a different
 * start function.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.WebHost;
using Newtonsoft.Json.Linq;
using NLog;
using NLog.Targets;
using Xunit;

namespace ClientCardConnector.Tests
{
    /// <summary>
    /// Starts the HTTP service as App.InitializeWebHost does, at the BaseAddress of the 003 exe's config.
    /// </summary>
    public class HostFixture : IDisposable
    {
        /// <summary>
        /// The default origin for Send; responses to allowed requests must echo it in
        /// Access-Control-Allow-Origin.
        /// </summary>
        public const string AllowedOrigin = "http://store.example";

        private readonly IDisposable _host;

        public HostFixture() : this(baseAddress => Microsoft.Owin.Hosting.WebApp.Start<ClientCardConnectorWebHostStartup>(baseAddress))
        {
        }

        protected HostFixture(Func<string, IDisposable> start)
        {
            // Reads the configuration of the assembly that holds the startup type, not the test
            // runner's own configuration; OpenExeConfiguration(path) looks for that path plus
            // ".config".
            var exe = typeof(ClientCardConnectorWebHostStartup).Assembly.Location;
            BaseAddress = ConfigurationManager.OpenExeConfiguration(exe).AppSettings.Settings["BaseAddress"].Value;
            // The host starts before the client exists. Relative paths such as "api/healthCheck"
            // resolve under BaseAddress only if it ends with a slash, and the log check below
            // assumes the same.
            _host = start(BaseAddress);
            Client = new HttpClient { BaseAddress = new Uri(BaseAddress) };
        }

        public string BaseAddress { get; }

        public HttpClient Client { get; }

        /// <summary>
        /// A null origin sends no Origin header, and a null jsonBody sends no content at all.
        /// </summary>
        public HttpResponseMessage Send(HttpMethod method, string path, string origin = AllowedOrigin, string jsonBody = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (origin != null)
            {
                request.Headers.Add("Origin", origin);
            }

            if (jsonBody != null)
            {
                request.Content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
            }

            // Blocks on the result, so each test runs synchronously.
            return Client.SendAsync(request).Result;
        }

        public void Dispose()
        {
            Client.Dispose();
            _host.Dispose();
        }
    }

    public class WebHostTests : IClassFixture<HostFixture>
    {
        private readonly HostFixture _host;

        public WebHostTests(HostFixture host)
        {
            _host = host;
        }

        [Fact]
        public void BaseAddressIsLoopback()
        {
            Assert.True(new Uri(_host.BaseAddress).IsLoopback);
        }

        [Fact]
        public void TestRouteAnswersWithoutOrigin()
        {
            // No Origin header at all, and the route must still answer 200.
            var response = _host.Send(HttpMethod.Get, "test", origin: null);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var json = JObject.Parse(response.Content.ReadAsStringAsync().Result);
            // The "date" property is looked up ignoring case, and Json.NET must parse its value as
            // a date.
            Assert.Equal(JTokenType.Date, json.GetValue("date", StringComparison.OrdinalIgnoreCase).Type);
            // Requests without an Origin must not get a CORS header back.
            Assert.False(response.Headers.Contains("Access-Control-Allow-Origin"));
        }

        [Fact]
        public void HealthCheckAndVersionAnswerTheAllowedOrigin()
        {
            var health = _host.Send(HttpMethod.Get, "api/healthCheck");
            Assert.Equal(HttpStatusCode.OK, health.StatusCode);
            // The body is the JSON literal true.
            Assert.Equal("true", health.Content.ReadAsStringAsync().Result);
            Assert.Equal(HostFixture.AllowedOrigin, health.Headers.GetValues("Access-Control-Allow-Origin").Single());

            var version = _host.Send(HttpMethod.Get, "api/checkVersion");
            var expected = typeof(ClientCardConnectorWebHostStartup).Assembly.GetName().Version.ToString();
            // The assembly version is serialized as a JSON string, so the body includes the
            // quotes.
            Assert.Equal("\"" + expected + "\"", version.Content.ReadAsStringAsync().Result);
            Assert.Equal(HostFixture.AllowedOrigin, version.Headers.GetValues("Access-Control-Allow-Origin").Single());
        }

        [Fact]
        public void OtherOriginsAreForbiddenAndPreflightIsAnsweredByTheHandler()
        {
            // Unlike the test route, api routes reject requests with no Origin as well as requests
            // from an unlisted one.
            Assert.Equal(HttpStatusCode.Forbidden, _host.Send(HttpMethod.Get, "api/healthCheck", origin: null).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, _host.Send(HttpMethod.Get, "api/healthCheck", "http://other.example").StatusCode);

            // The route only takes GET: Web API itself would answer OPTIONS with 405.
            var preflight = _host.Send(HttpMethod.Options, "api/healthCheck");
            Assert.Equal(HttpStatusCode.OK, preflight.StatusCode);
            // The preflight response must allow the Content-Type header, as the JSON POSTs need.
            Assert.Equal("Content-Type", preflight.Headers.GetValues("Access-Control-Allow-Headers").Single());
            Assert.Equal(HostFixture.AllowedOrigin, preflight.Headers.GetValues("Access-Control-Allow-Origin").Single());
        }

        [Fact]
        public void FailedRequestIsLoggedAndAnsweredWithTheMessage()
        {
            // The body is a valid JSON string but not a JWT, so decoding fails and the service
            // answers 500.
            var response = _host.Send(HttpMethod.Post, "api/getClientCertificateInfo", jsonBody: "\"not-a-jwt\"");

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            var message = response.Content.ReadAsStringAsync().Result;
            Assert.NotEmpty(message);

            // Flushes buffered log events so the file holds this request's entry before it is
            // read.
            LogManager.Flush();
            var target = (FileTarget)LogManager.Configuration.FindTargetByName("file");
            // FileName is a layout; rendering it with a null event resolves the parts that do not
            // depend on any event.
            var logFile = target.FileName.Render(LogEventInfo.CreateNullEvent());
            string log;
            // FileShare.ReadWrite lets the file be read while NLog may still hold it open for
            // writing.
            using (var reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                log = reader.ReadToEnd();
            }

            // The last "SERVER ERROR" is used because the log may hold entries from earlier
            // requests or runs; if there is none, LastIndexOf returns -1 and Substring throws,
            // which fails the test.
            var entry = log.Substring(log.LastIndexOf("SERVER ERROR", StringComparison.Ordinal));
            Assert.Contains(message, entry);
            // The logged request line must carry the method and the full absolute URI built from
            // BaseAddress.
            Assert.Contains("REQUEST: Method: POST, RequestUri: '" + _host.BaseAddress + "api/getClientCertificateInfo'", entry);
        }
    }
}
