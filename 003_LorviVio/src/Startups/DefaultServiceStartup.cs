/*
 * Registers the platform's default app rating, haptic feedback and secure storage instances as
 * singletons, so every resolution returns that same instance.
 */
using Microsoft.Extensions.DependencyInjection;
using Plugin.Maui.AppRating;

namespace LorviVio.Startups
{
    internal static class DefaultServiceStartup
    {
        public static MauiAppBuilder RegisterDefaultServices(this MauiAppBuilder builder)
        {
            var service = builder.Services;
            service.AddSingleton<IAppRating>(AppRating.Default);
            service.AddSingleton(HapticFeedback.Default);
            service.AddSingleton(SecureStorage.Default);

            return builder;
        }
    }
}
