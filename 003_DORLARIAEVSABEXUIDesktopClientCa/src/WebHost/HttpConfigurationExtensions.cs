/*
 * Extension methods that set up the Web API configuration, called in order by the startup class.
 * They build the Autofac container and set it as the dependency resolver. They make JSON the only
 * formatter, add the origin handler and register the exception filter globally.
 * RegisterProjectTypes lists every type the container provides, mostly as single instances shared
 * by all requests.
 */
using System.Net.Http.Formatting;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Dependencies;
using Autofac;
using Autofac.Extras.NLog;
using Autofac.Integration.WebApi;
using Newtonsoft.Json.Serialization;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Services;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Module;
using DORLARIA.EVSABEX.ClientCardConnector.Service.Service;
using DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Attributes;
using DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Handlers;
using DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.Providers;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.WebHost
{
    public static class HttpConfigurationExtensions
    {
        public static IContainer UseAutofacContainer(this HttpConfiguration config)
        {
            var containerBuilder = new ContainerBuilder()
                .RegisterProjectTypes();

            var container = containerBuilder.Build();

            config.DependencyResolver = new AutofacWebApiDependencyResolver(container);

            return container;
        }

        public static void ConfigureFormatters(this HttpConfiguration config)
        {
            // With the XML formatter removed, responses are JSON whatever Accept header the client
            // sends.
            config.Formatters.Remove(config.Formatters.XmlFormatter);

            config.Formatters.JsonFormatter.UseDataContractJsonSerializer = false;
            // Property names are written in camelCase, so a property named ResponseCode would be
            // serialized as responseCode.
            config.Formatters.JsonFormatter.SerializerSettings.ContractResolver =
                new CamelCasePropertyNamesContractResolver();
        }

        public static void AddRequestHandler(this HttpConfiguration config)
        {
            // One handler instance serves all requests. Its state is static.
            config.MessageHandlers.Add(new ClientCardConnectorRequestHandler());
        }

        public static void AddFilters(this HttpConfiguration config, IContainer container)
        {
            // Resolved once while the pipeline is configured, so the same single filter instance
            // serves all requests.
            config.Filters.Add(container.Resolve<ExceptionLogerFilterAttribute>());
        }

        /// <summary>
        /// Registers all required types in container builder.
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        public static ContainerBuilder RegisterProjectTypes(this ContainerBuilder builder)
        {
            // Registers every ApiController in this assembly, so both controllers can be created
            // with constructor injection.
            builder.RegisterApiControllers(typeof(ClientCardConnectorWebHostStartup).Assembly);
            // Supplies the ILogger that ExceptionLogerFilterAttribute's constructor needs.
            builder.RegisterModule<NLogModule>();

            builder.RegisterType<ClientCardConnectorService>()
                .As<IClientCardConnectorService>()
                .SingleInstance();

            // A single shared instance. PinProvider keeps no state of its own.
            builder.RegisterType<PinProvider>()
                .As<IPinProvider>()
                .SingleInstance();

            builder.RegisterType<LoggerService>()
                .As<ILoggerService>()
                .SingleInstance();

            builder.RegisterType<DORLARIA.EVSABEX.ClientCardConnector.Service.Utils.SigningUtility>()
                .As<ISigningUtility>()
                .SingleInstance();
            
            builder.RegisterType<ExceptionLogerFilterAttribute>()
                .AsSelf()
                .SingleInstance();

            builder.RegisterModule<CardConnectorMiddlewareModule>();            

            return builder;
        }
    }
}
