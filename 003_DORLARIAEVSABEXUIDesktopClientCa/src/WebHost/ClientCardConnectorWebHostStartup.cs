/*
 * Builds the Web API pipeline that WebApp.Start hosts. The Autofac container is created first
 * because the global filter is resolved from it. The container is disposed when the OWIN app shuts
 * down.
 */
using System.Web.Http;
using Autofac;
using Owin;

namespace DORLARIA.EVSABEX.UI.Desktop.ClientCardConnector.WebHost
{
    public class ClientCardConnectorWebHostStartup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            var config = new HttpConfiguration();

            // Must come before AddFilters, which resolves the filter from this container.
            var container = config.UseAutofacContainer();

            config.ConfigureFormatters();
            config.AddRequestHandler();
            config.AddFilters(container);

            config.MapHttpAttributeRoutes();

            appBuilder.UseWebApi(config);

            appBuilder.DisposeScopeOnAppDisposing(container);
        }
    }
}
