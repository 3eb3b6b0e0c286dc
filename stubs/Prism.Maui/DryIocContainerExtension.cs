// Stands in for Prism.DryIoc's DryIocContainerExtension (and gives the DryIoc namespace the app imports): a small
// container. Registrations are singletons or instances; a type it does not hold comes from the MAUI service provider,
// else a concrete class is built, through its public constructor with the most parameters it can fill. Each
// registration is also offered to the MAUI service collection while that is open, so MAUI-side services can take
// the app's Prism-registered services in their constructors.
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;

namespace DryIoc
{
    internal static class Namespace { }
}

namespace Prism.DryIoc
{
    public sealed class DryIocContainerExtension(IServiceCollection? services = null) : IContainerExtension
    {
        private sealed class Registration(Type? implementation, object? instance)
        {
            public Type? Implementation { get; } = implementation;

            public object? Instance { get; set; } = instance;
        }

        private readonly Dictionary<Type, Registration> _registrations = new();

        // The MAUI app's service provider, asked for what the container does not hold.
        internal IServiceProvider? Services { get; set; }

        public IContainerRegistry RegisterInstance(Type type, object instance) => Add(type, new Registration(null, instance));

        public IContainerRegistry RegisterSingleton(Type from, Type to) => Add(from, new Registration(to, null));

        private DryIocContainerExtension Add(Type type, Registration registration)
        {
            _registrations[type] = registration;
            if (services is { IsReadOnly: false })
                services.AddTransient(type, _ => Resolve(type));
            return this;
        }

        public object Resolve(Type type)
        {
            if (_registrations.TryGetValue(type, out var registration))
            {
                lock (registration)
                    return registration.Instance ??= Construct(registration.Implementation!);
            }
            return Services?.GetService(type)
                ?? (IsBuildable(type) ? Construct(type) : throw new InvalidOperationException($"Nothing is registered for {type}."));
        }

        private object Construct(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.HasDefaultValue || CanResolve(p.ParameterType)))
                ?? throw new InvalidOperationException($"{type} has no public constructor whose parameters can be resolved.");
            var arguments = constructor.GetParameters()
                .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                .ToArray();
            return constructor.Invoke(arguments);
        }

        private bool CanResolve(Type type) =>
            _registrations.ContainsKey(type)
            || Services?.GetService<IServiceProviderIsService>()?.IsService(type) == true
            || IsBuildable(type);

        private static bool IsBuildable(Type type) =>
            type.IsClass && !type.IsAbstract && type != typeof(string) && !type.IsArray && !type.ContainsGenericParameters;
    }
}
