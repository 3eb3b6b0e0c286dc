// Stands in for Syncfusion.Maui.Core.Hosting: ConfigureSyncfusionCore. The stand-in controls are plain
// MAUI layouts and need no handlers of their own, so there is nothing to register.
namespace Syncfusion.Maui.Core.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
}
