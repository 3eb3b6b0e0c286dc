// Stands in for Prism.Navigation.Regions' contracts: the region manager interface, a region, the view model
// interface told about region navigation, its context and the lifetime attribute.
using Microsoft.Maui.Controls;

namespace Prism.Navigation.Regions;

public interface IRegionManager
{
    IDictionary<string, Region> Regions { get; }

    void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback);
}

// A layout named by RegionManager.RegionName, and the views navigation has put there that are kept alive.
public sealed class Region(ContentView host)
{
    public ContentView Host { get; } = host;

    public List<View> Views { get; } = new();
}

public interface IRegionAware
{
    bool IsNavigationTarget(NavigationContext navigationContext);

    void OnNavigatedFrom(NavigationContext navigationContext);

    void OnNavigatedTo(NavigationContext navigationContext);
}

public sealed class NavigationContext
{
    internal NavigationContext() { }
}

// KeepAlive = false: a view leaves its region when navigation moves the region to another view.
[AttributeUsage(AttributeTargets.Class)]
public sealed class RegionMemberLifetimeAttribute : Attribute
{
    public bool KeepAlive { get; set; } = true;
}
