/*
 * Sends telemetry to Application Insights through one TelemetryClient built from the configured
 * connection string. AddMetaData fills the client's context with device, app and language details
 * and a persistent anonymous user id kept in Preferences. AddUserData adds the registered user's
 * number and country code plus app settings as global properties. Every item later sent by
 * TrackError, TrackEvent or TrackCrash carries this context. Each tracking call flushes at once
 * and swallows any failure, then returns a completed Task.
 */
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Options;

namespace LorviVio.Services
{
    public class ApplicationInsightsLoggingService : IApplicationInsightsLoggingService
    {
        /// <summary>
        /// Preferences key under which the anonymous user id survives app restarts.
        /// </summary>
        const string UserIdKey = "UserIdKey";
        TelemetryClient _telemetryClient;
        public ApplicationInsightsLoggingService(IOptionsProvider optionsProvider) 
        {
            var configuration = new TelemetryConfiguration();
            // The connection string is null when no ApplicationInsightsOptions are configured; the
            // client is still created with it.
            configuration.ConnectionString = optionsProvider.GetOption<ApplicationInsightsOptions>()?.ConnectionString;
            _telemetryClient = new TelemetryClient(configuration);
        }

        /// <summary>
        /// Should run before tracking, so that items sent afterwards carry the device and user
        /// context.
        /// </summary>
        public void AddMetaData()
        {
            _telemetryClient.Context.Device.OperatingSystem = DeviceInfo.Platform.ToString();
            _telemetryClient.Context.Device.Model = DeviceInfo.Current.Model;
            _telemetryClient.Context.Device.Type = DeviceInfo.Idiom.ToString();
            _telemetryClient.Context.Cloud.RoleName = string.Empty;
            _telemetryClient.Context.Cloud.RoleInstance = string.Empty;



            // The first run stores a new GUID, and later runs reuse it, so one install keeps the
            // same user id.
            if (Preferences.ContainsKey(UserIdKey))
            {
                var userId = Preferences.Get(UserIdKey, string.Empty);
                _telemetryClient.Context.User.Id = userId;
            }
            else
            {
                GenerateNewAnonymousUserId();
                var userId = Preferences.Get(UserIdKey, string.Empty);
                _telemetryClient.Context.User.Id = userId;
            }

            // TryAdd leaves an existing key unchanged, so calling this again does not refresh
            // these values.
            _telemetryClient.Context.GlobalProperties.TryAdd("Language", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            _telemetryClient.Context.GlobalProperties.TryAdd("Manufacturer", DeviceInfo.Manufacturer);
            _telemetryClient.Context.GlobalProperties.TryAdd("AppVersion", AppInfo.VersionString);
            _telemetryClient.Context.GlobalProperties.TryAdd("AppBuildNumber", AppInfo.BuildString);
            _telemetryClient.Context.GlobalProperties.TryAdd("OperatingSystemVersion", DeviceInfo.Current.VersionString);
        }

        /// <summary>
        /// Enums and booleans are stored by their ToString text; because of TryAdd, a second call
        /// does not overwrite values already set.
        /// </summary>
        public void AddUserData(RegisteredUserModel registeredUser, SettingsModel appSettings)
        {
            _telemetryClient.Context.GlobalProperties.TryAdd("Number", registeredUser.Number);
            _telemetryClient.Context.GlobalProperties.TryAdd("Country Code", registeredUser.CountryCode.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("Default HomeView", appSettings.DefaultHomeView.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("Selected Language", appSettings.SelectedLanguage.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("Connection Timeout", appSettings.ConnectionTimeoutS.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("Block All Notifications", appSettings.BlockAllNotifications.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("App DoubleTap Enabled", appSettings.AppRequiresDoubleTapActivations.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("Widget DoubleTap Enabled", appSettings.WidgetRequiresDoubleTapActivations.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("Car App DoubleTap Enabled", appSettings.CarAppRequiresDoubleTapActivations.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("Selected ActionStatus Frame Layout", appSettings.SelectedActionStatusFrameLayout.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("High Contrast Mode", appSettings.HighContrastModeActivated.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("Widget DoubleTap Enabled", appSettings.WidgetRequiresDoubleTapActivations.ToString());
            _telemetryClient.Context.GlobalProperties.TryAdd("Widget Text To Speech", appSettings.TextToSpeech.ToString());

        }

        /// <summary>
        /// Replaces the stored id, but the client keeps the old id until AddMetaData runs again.
        /// </summary>
        public void GenerateNewAnonymousUserId()
        {
            var uniqueString = Guid.NewGuid().ToString();
            SetUserId(uniqueString);
        }

        void SetUserId(string userId)
        {
            Preferences.Set(UserIdKey, userId);
        }

        public Task TrackError(Exception ex, Dictionary<string,string>? properties = null)
        {
            try
            {
                if (properties == null)
                    properties = new Dictionary<string, string>();

                // Adds the stack trace to the caller's dictionary, or to a new one; an existing
                // "StackTrace" entry from the caller is kept.
                properties.TryAdd("StackTrace", ex.StackTrace);

                _telemetryClient.TrackException(ex, properties);

                // Flushing after each item sends it immediately instead of waiting for the
                // client's buffer.
                _telemetryClient.Flush();
            }
            catch (Exception)
            {

            }

            return Task.CompletedTask;
        }

        public Task TrackEvent(string eventName, Dictionary<string,string>? properties = null)
        {
            try
            {

                // Events are sent as trace messages, not custom events, with the optional
                // properties attached.
                _telemetryClient.TrackTrace(eventName,properties);

                _telemetryClient.Flush();
            }
            catch (Exception)
            {

            }

            return Task.CompletedTask;
        }

        public Task TrackCrash(Services.CrashSendService.Crash crash)
        {
            try
            {

                // The crash's message, stack trace, source and type become the properties of a
                // custom event named "App Crash".
                var properties = new Dictionary<string,string>
                {
                    ["ExceptionMessage"] = crash.Message,
                    ["StackTrace"] = crash.StackTrace,
                    ["Source"] = crash.Source,
                    ["ExceptionType"] = crash.ExceptionType
                };

                _telemetryClient.TrackEvent("App Crash", properties);

                _telemetryClient.Flush();
            }
            catch (Exception)
            {

            }

            return Task.CompletedTask;
        }
    }
}
