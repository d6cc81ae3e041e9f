/*
 * Registers the card middleware services with an Autofac container. The card utility, the WinSCard
 * middleware and adapter, and the PKCS#11 middleware and adapter factories get one instance per
 * lifetime scope. The vendor-specific functions provider factory and the supported-card list are
 * single instances for the whole container. Because CardUtility is scoped, its reader cache lives
 * only as long as the scope that resolved it.
 */
#region

using Autofac;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.Pkcs11VendorSpecificFunctions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Utils;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.WinSCard;

#endregion

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Module
{
    public class CardConnectorMiddlewareModule : Autofac.Module
    {
        #region Protected methods

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<CardUtility>().As<ICardUtility>().InstancePerLifetimeScope();
            builder.RegisterType<WinSCardMiddleware>().As<IWinSCardMiddleware>().InstancePerLifetimeScope();
            builder.RegisterType<WinSCardAdapter>().As<IWinSCardAdapter>().InstancePerLifetimeScope();
            builder.RegisterType<Pkcs11MiddlewareFactory>().As<IPkcs11MiddlewareFactory>().InstancePerLifetimeScope();
            builder.RegisterType<Pkcs11AdapterFactory>().As<IPkcs11AdapterFactory>().InstancePerLifetimeScope();
            builder.RegisterType<VendorSpecificFunctionsProviderFactory>().As<IVendorSpecificFunctionsProviderFactory>().SingleInstance();

            // A single list is enough because it builds its fixed card table once in its
            // constructor and never changes it.
            builder.RegisterType<SupportedCardList.SupportedCardList>().As<ISupportedCardList>().SingleInstance();
        }

        #endregion
    }
}
