// Stands in for Prism.Ioc: the container abstractions (IContainerRegistry, IContainerProvider, IContainerExtension),
// the generic Resolve extension and ContainerLocator, which holds the application's container.
namespace Prism.Ioc;

public interface IContainerRegistry
{
    IContainerRegistry RegisterInstance(Type type, object instance);

    IContainerRegistry RegisterSingleton(Type from, Type to);

    IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom => RegisterSingleton(typeof(TFrom), typeof(TTo));
}

public interface IContainerProvider
{
    object Resolve(Type type);
}

public interface IContainerExtension : IContainerProvider, IContainerRegistry
{
}

public static class IContainerProviderExtensions
{
    public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
}

public static class ContainerLocator
{
    public static IContainerExtension Current { get; private set; } = null!;

    public static IContainerProvider Container => Current;

    public static void SetContainerExtension(IContainerExtension container) => Current = container;
}
