// Stands in for Prism.Navigation.Regions.RegionManager: the RegionName attached property that makes a ContentView a
// region, and RequestNavigate, which shows the registered view (with its view model) in the region, reusing a view
// there whose view model says it is the navigation target, and calls back with the result.
using System.Reflection;
using Microsoft.Maui.Controls;
using Prism.Common;
using Prism.Ioc;

namespace Prism.Navigation.Regions;

public sealed class RegionManager : IRegionManager
{
    public static readonly BindableProperty RegionNameProperty = BindableProperty.CreateAttached(
        "RegionName", typeof(string), typeof(RegionManager), null, propertyChanged: OnRegionNameChanged);

    public static string? GetRegionName(BindableObject view) => (string?)view.GetValue(RegionNameProperty);

    public static void SetRegionName(BindableObject view, string? value) => view.SetValue(RegionNameProperty, value);

    private static void OnRegionNameChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Only ContentView hosts become regions in this stub; Prism.Maui also adapts layouts and
        // carousel views, which are ignored here.
        if (bindable is ContentView host && newValue is string name && ContainerLocator.Container?.Resolve<IRegionManager>() is { } manager)
            manager.Regions[name] = new Region(host);
    }

    private readonly ViewRegistry _views;

    internal RegionManager(ViewRegistry views) => _views = views;

    public IDictionary<string, Region> Regions { get; } = new Dictionary<string, Region>();

    public void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback)
    {
        NavigationResult result;
        try
        {
            if (!Regions.TryGetValue(regionName, out var region))
                throw new KeyNotFoundException($"There is no region named '{regionName}'.");
            var context = new NavigationContext();
            var view = region.Views.FirstOrDefault(v => v.GetType().Name == target && IsNavigationTarget(v, context))
                ?? _views.Create<View>(_views.RegionViews, target);
            // Nothing asks IConfirmRegionNavigationRequest before the current view is left, as
            // Prism does.
            if (region.Host.Content is { } current && current != view)
            {
                MvvmHelpers.InvokeViewAndViewModelAction<IRegionAware>(current, a => a.OnNavigatedFrom(context));
                if (!KeepAlive(current))
                    region.Views.Remove(current);
            }
            if (!region.Views.Contains(view))
                region.Views.Add(view);
            region.Host.Content = view;
            MvvmHelpers.InvokeViewAndViewModelAction<IRegionAware>(view, a => a.OnNavigatedTo(context));
            result = new NavigationResult();
        }
        catch (Exception ex)
        {
            result = new NavigationResult(ex);
        }
        navigationCallback(result);
    }

    private static bool IsNavigationTarget(View view, NavigationContext context)
    {
        var target = true;
        MvvmHelpers.InvokeViewAndViewModelAction<IRegionAware>(view, a => target &= a.IsNavigationTarget(context));
        return target;
    }

    private static bool KeepAlive(View view) =>
        (view.GetType().GetCustomAttribute<RegionMemberLifetimeAttribute>()
            ?? view.BindingContext?.GetType().GetCustomAttribute<RegionMemberLifetimeAttribute>())?.KeepAlive ?? true;
}
