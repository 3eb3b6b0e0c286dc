using Prism.Ioc;
using Prism;
using Prism.Events;
#if DEBUG
using Shiny.Infrastructure;
#endif
using Shiny;
using Shiny.Notifications;
using Plugin.Firebase.Auth;
using CommunityToolkit.Maui;
using MauiIcons.Core;
using Syncfusion.Maui.Core.Hosting;
using LorviVio.Controls.SearchBarFrame;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Controls.FixedFontSizeEditor;
using LorviVio.Controls.FixedFontSizeEntry;
using Shiny.Locations;
using Microsoft.Extensions.Logging;
using LorviVio.Startups;

namespace LorviVio
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            _ = builder
                .UseMauiApp<App>()
                .UsePrism(PrismStartup.Configure)
                .ConfigureAppSettings()
                .RegisterDefaultServices()
                .UseShiny()
                .UseMauiCommunityToolkit()
                .UseMauiIcons()
                .ConfigureFonts(fonts =>
                {
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                })
                .ConfigureSyncfusionCore()
                .ConfigureMauiHandlers(handlers =>
                {
                    handlers.AddHandler(typeof(FixedFontSizeLabel), typeof(FixedFontSizeLabelHandler));
                    handlers.AddHandler(typeof(FixedFontSizeEditor), typeof(FixedFontSizeEditorHandler));
                    handlers.AddHandler(typeof(FixedFontSizeEntry), typeof(FixedFontSizeEntryHandler));
                    handlers.AddHandler(typeof(ThemedSearchBar), typeof(ThemedSearchBarHandler));

                });

            _ = builder.RegisterBackgroundNotifications();
            _ = builder.RegisterFirebaseServices();
            _ = builder.Services.AddBluetoothLE();
            _ = builder.Services.AddSingleton<Interfaces.IAlertService, Services.AlertService>();
            _ = builder.Services.AddTransient<Interfaces.IPermissionService, Services.PermissionService.PermissionService>();
            DependencyService.Register<Interfaces.ILoggerService, Services.LoggerService>();
            _ = builder.Services.AddTransient<Firebase.Auth.IAuthService, Firebase.Auth.AuthService>();

#if DEBUG
            builder.UseShinyEnvironment(new TestEnvironment());
            _ = builder.Logging.AddDebug();
#endif
            _ = builder.Services.AddNotifications<Shiny.NotificationDelegate>();
            _ = builder.Services.AddGpsManager();
            _ = builder.Services.AddGeofencing<Shiny.GeoFenceDelegate>();

            return builder.Build();
        }
    }
}
