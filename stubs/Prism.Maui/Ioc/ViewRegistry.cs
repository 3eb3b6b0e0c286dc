// Stands in for Prism.Maui's view registrations: RegisterForNavigation and RegisterForRegionNavigation record a view
// under its class name with the view model it gets, and the registry builds both on demand.
using Microsoft.Maui.Controls;
using Prism.Common;
using Prism.Ioc;

namespace Prism.Ioc
{
    public static class ViewRegistrationExtensions
    {
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry)
            where TView : Page
        {
            ViewRegistry.Of(containerRegistry).Pages[typeof(TView).Name] = (typeof(TView), typeof(TViewModel));
            return containerRegistry;
        }

        public static IContainerRegistry RegisterForRegionNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry)
            where TView : View
        {
            ViewRegistry.Of(containerRegistry).RegionViews[typeof(TView).Name] = (typeof(TView), typeof(TViewModel));
            return containerRegistry;
        }
    }
}

namespace Prism.Common
{
    internal sealed class ViewRegistry(IContainerProvider container)
    {
        public Dictionary<string, (Type View, Type? ViewModel)> Pages { get; } = new();

        public Dictionary<string, (Type View, Type? ViewModel)> RegionViews { get; } = new();

        public static ViewRegistry Of(IContainerRegistry containerRegistry) =>
            ((IContainerProvider)containerRegistry).Resolve<ViewRegistry>();

        // A new view of the registered name, its view model (ViewModelLocator-style) as its binding context.
        public T Create<T>(Dictionary<string, (Type View, Type? ViewModel)> registrations, string name) where T : BindableObject
        {
            if (!registrations.TryGetValue(name, out var registration))
                throw new KeyNotFoundException($"No view is registered for navigation under the name '{name}'.");
            var view = (T)container.Resolve(registration.View);
            if (registration.ViewModel is not null)
                view.BindingContext = container.Resolve(registration.ViewModel);
            return view;
        }
    }
}
