// Stands in for Shiny.Hosting.Maui: UseShiny / UseShinyEnvironment on MauiAppBuilder, the platform folders
// from MAUI's FileSystem and the TestEnvironment of debug builds.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace Shiny
{
    public static class MauiHostingExtensions
    {
        public static MauiAppBuilder UseShiny(this MauiAppBuilder builder)
        {
            builder.Services.TryAddSingleton<IPlatform, MauiPlatform>();
            builder.Services.AddJobs();
            return builder;
        }

        public static MauiAppBuilder UseShinyEnvironment(this MauiAppBuilder builder, IEnvironment environment)
        {
            builder.Services.AddSingleton(environment);
            return builder;
        }
    }

    public class MauiPlatform : IPlatform
    {
        public DirectoryInfo AppData => new(FileSystem.Current.AppDataDirectory);
    }
}

namespace Shiny.Infrastructure
{
    /// <summary>The environment of a debug or test build: the running app's package name.</summary>
    public class TestEnvironment : IEnvironment
    {
        public string AppIdentifier => AppInfo.Current.PackageName;
    }
}
