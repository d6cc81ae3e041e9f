// Stand-in for Autofac.WebApi2 and Autofac.Extras.NLog, which are not served: Web API resolves
// through an Autofac lifetime scope per request, and each NLog.ILogger constructor parameter gets
// the logger named after the type being built.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Http.Controllers;
using System.Web.Http.Dependencies;
using Autofac;
using Autofac.Core;
using NLog;

namespace Autofac.Integration.WebApi
{
    /// <summary>
    /// BeginScope here opens an untagged child scope, unlike Autofac.WebApi2, which tags each
    /// request scope as the request lifetime scope so that InstancePerRequest registrations
    /// resolve.
    /// </summary>
    public class AutofacWebApiDependencyResolver : IDependencyResolver
    {
        private readonly ILifetimeScope _lifetimeScope;

        public AutofacWebApiDependencyResolver(ILifetimeScope lifetimeScope)
        {
            _lifetimeScope = lifetimeScope;
        }

        public object GetService(Type serviceType) => _lifetimeScope.ResolveOptional(serviceType);

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return ((IEnumerable<object>)_lifetimeScope.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType))).ToList();
        }

        public IDependencyScope BeginScope() => new AutofacWebApiDependencyResolver(_lifetimeScope.BeginLifetimeScope());

        public void Dispose()
        {
            if (_lifetimeScope is not IContainer)
            {
                _lifetimeScope.Dispose();
            }
        }
    }

    public static class RegistrationExtensions
    {
        /// <summary>
        /// This stub returns nothing, unlike Autofac.WebApi2, whose RegisterApiControllers returns
        /// the registration builder for further chaining.
        /// </summary>
        public static void RegisterApiControllers(this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            var controllers = controllerAssemblies.SelectMany(LoadableTypes)
                .Where(t => typeof(IHttpController).IsAssignableFrom(t) && t.Name.EndsWith("Controller", StringComparison.Ordinal));
            builder.RegisterTypes(controllers.ToArray()).InstancePerLifetimeScope();
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types whose base assembly is missing (the WPF windows under Mono) are left out.
                return e.Types.Where(t => t != null);
            }
        }
    }
}

namespace Autofac.Extras.NLog
{
    public class NLogModule : Module
    {
        protected override void AttachToComponentRegistration(IComponentRegistry componentRegistry, IComponentRegistration registration)
        {
            var type = registration.Activator.LimitType;
            registration.Preparing += (sender, args) =>
            {
                args.Parameters = args.Parameters.Concat(new[]
                {
                    new ResolvedParameter((p, c) => p.ParameterType == typeof(ILogger), (p, c) => LogManager.GetLogger(type.FullName))
                });
            };
        }
    }
}
