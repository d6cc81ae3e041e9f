// Stand-in for OWIN self-hosting (Owin, Microsoft.Owin.Hosting, Microsoft.Owin.Host.HttpListener,
// Microsoft.AspNet.WebApi.Owin, Autofac.Owin), which are not served: WebApp.Start runs the startup
// class, serves its URL with System.Net.HttpListener and passes each request through Web API's own
// HttpServer built from the configuration given to UseWebApi. Under Mono it also writes certificates
// in JSON as .NET Framework does (see CertificateRawDataConverter).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Autofac;
using Newtonsoft.Json;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    public static class WebApiAppBuilderExtensions
    {
        internal const string ConfigurationKey = "webapi.HttpConfiguration";

        /// <summary>
        /// This stub only stores the configuration under a property, so a second call replaces the
        /// first, whereas Microsoft.AspNet.WebApi.Owin adds a Web API middleware to the pipeline on
        /// each call.
        /// </summary>
        public static IAppBuilder UseWebApi(this IAppBuilder app, HttpConfiguration configuration)
        {
            app.Properties[ConfigurationKey] = configuration;
            return app;
        }
    }

    public static class AutofacAppBuilderExtensions
    {
        internal const string DisposablesKey = "host.Disposables";

        public static IAppBuilder DisposeScopeOnAppDisposing(this IAppBuilder app, ILifetimeScope lifetimeScope)
        {
            ((List<IDisposable>)app.Properties[DisposablesKey]).Add(lifetimeScope);
            return app;
        }
    }
}

namespace Microsoft.Owin.Hosting
{
    using global::Owin;

    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var app = new AppBuilder();
            app.Properties[AutofacAppBuilderExtensions.DisposablesKey] = new List<IDisposable>();
            typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) })
                .Invoke(Activator.CreateInstance<TStartup>(), new object[] { app });
            return new ListenerHost(url, app);
        }

        private sealed class AppBuilder : IAppBuilder
        {
            public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        }

        /// <summary>
        /// Mono's X509Certificate refuses ISerializable.GetObjectData, which Json.NET calls: this
        /// writes what .NET Framework's GetObjectData gives, the certificate's RawData.
        /// </summary>
        private sealed class CertificateRawDataConverter : JsonConverter
        {
            public override bool CanRead => false;

            public override bool CanConvert(Type objectType) => typeof(X509Certificate).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("RawData");
                writer.WriteValue(((X509Certificate)value).GetRawCertData());
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        private sealed class ListenerHost : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly HttpServer _server;
            private readonly HttpMessageInvoker _invoker;
            private readonly List<IDisposable> _disposables;

            public ListenerHost(string url, IAppBuilder app)
            {
                _disposables = (List<IDisposable>)app.Properties[AutofacAppBuilderExtensions.DisposablesKey];
                var configuration = (HttpConfiguration)app.Properties[WebApiAppBuilderExtensions.ConfigurationKey];
                // The converter is added only under Mono, so certificates there come out as a
                // single RawData property, which is the same shape that .NET Framework produces
                // through GetObjectData without this converter.
                if (Type.GetType("Mono.Runtime") != null)
                {
                    configuration.Formatters.JsonFormatter.SerializerSettings.Converters.Add(new CertificateRawDataConverter());
                }

                _server = new HttpServer(configuration);
                _invoker = new HttpMessageInvoker(_server, false);
                _listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
                _listener.Start();
                Task.Run(Listen);
            }

            private async Task Listen()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync().ConfigureAwait(false);
                    }
                    catch (Exception) when (!_listener.IsListening)
                    {
                        return;
                    }

                    _ = Task.Run(() => Handle(context));
                }
            }

            private async Task Handle(HttpListenerContext context)
            {
                var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url);
                if (context.Request.HasEntityBody)
                {
                    var body = new MemoryStream();
                    await context.Request.InputStream.CopyToAsync(body).ConfigureAwait(false);
                    request.Content = new ByteArrayContent(body.ToArray());
                }

                foreach (string name in context.Request.Headers)
                {
                    var values = context.Request.Headers.GetValues(name);
                    if (!request.Headers.TryAddWithoutValidation(name, values))
                    {
                        request.Content?.Headers.TryAddWithoutValidation(name, values);
                    }
                }

                var output = context.Response;
                try
                {
                    using (var response = await _invoker.SendAsync(request, CancellationToken.None).ConfigureAwait(false))
                    {
                        output.StatusCode = (int)response.StatusCode;
                        var headers = response.Content == null ? response.Headers : response.Headers.Concat(response.Content.Headers);
                        foreach (var header in headers.Where(h => h.Key != "Content-Length"))
                        {
                            output.Headers.Add(header.Key, string.Join(", ", header.Value));
                        }

                        var bytes = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        output.ContentLength64 = bytes.Length;
                        await output.OutputStream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
                    }
                }
                catch (Exception)
                {
                    output.StatusCode = (int)HttpStatusCode.InternalServerError;
                }
                finally
                {
                    output.Close();
                }
            }

            public void Dispose()
            {
                _listener.Stop();
                _listener.Close();
                _invoker.Dispose();
                _server.Dispose();
                _disposables.ForEach(d => d.Dispose());
            }
        }
    }
}
