// Stands in for Prism.Maui's PrismAppBuilder and Prism.DryIoc.Maui's UsePrism: sets up the container (the app's
// registrations plus Prism's own), hands it the MAUI service provider once the app is built, and creates the app's
// Window (MAUI asks IWindowCreator), running OnInitialized once and then navigating to the CreateWindow route.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Prism.Common;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Navigation.Regions;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Behaviors")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Navigation.Regions")]

namespace Prism;

public static class PrismAppExtensions
{
    public static MauiAppBuilder UsePrism(this MauiAppBuilder builder, Action<PrismAppBuilder> configurePrism)
    {
        configurePrism(new PrismAppBuilder(builder));
        return builder;
    }
}

public sealed class PrismAppBuilder : IWindowCreator, IMauiInitializeService
{
    private readonly DryIocContainerExtension _container;
    private readonly PageNavigationService _navigationService;
    private Action<IContainerProvider>? _onInitialized;
    private string? _startupRoute;

    internal PrismAppBuilder(MauiAppBuilder builder)
    {
        _container = new DryIocContainerExtension(builder.Services);
        ContainerLocator.SetContainerExtension(_container);
        var views = new ViewRegistry(_container);
        views.Pages[nameof(NavigationPage)] = (typeof(PrismNavigationPage), null);
        _navigationService = new PageNavigationService(views);
        // Prism's own registrations are only these here; Prism.Maui also registers services such
        // as IDialogService and IPageDialogService, which this container can resolve only if the
        // app registers them.
        _container.RegisterInstance(typeof(IContainerExtension), _container)
            .RegisterInstance(typeof(IContainerProvider), _container)
            .RegisterInstance(typeof(IContainerRegistry), _container)
            .RegisterInstance(typeof(ViewRegistry), views)
            .RegisterInstance(typeof(INavigationService), _navigationService)
            .RegisterInstance(typeof(IRegionManager), new RegionManager(views))
            .RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
        builder.Services.AddSingleton<IWindowCreator>(this);
        builder.Services.AddSingleton<IMauiInitializeService>(this);
    }

    public PrismAppBuilder RegisterTypes(Action<IContainerRegistry> registerTypes)
    {
        registerTypes(_container);
        return this;
    }

    public PrismAppBuilder OnInitialized(Action<IContainerProvider> onInitialized)
    {
        _onInitialized += onInitialized;
        return this;
    }

    public PrismAppBuilder CreateWindow(string uri)
    {
        _startupRoute = uri;
        return this;
    }

    void IMauiInitializeService.Initialize(IServiceProvider services) => _container.Services = services;

    Window IWindowCreator.CreateWindow(Application app, IActivationState? activationState)
    {
        var onInitialized = _onInitialized;
        _onInitialized = null;
        onInitialized?.Invoke(_container);
        var window = new Window();
        _navigationService.Window = window;
        if (_startupRoute is not null)
        {
            var navigation = _navigationService.NavigateAsync(_startupRoute, null);
            if (navigation.IsCompleted && navigation.Result.Exception is { } exception)
                throw new InvalidOperationException($"Navigating to {_startupRoute} failed.", exception);
        }
        return window;
    }
}
