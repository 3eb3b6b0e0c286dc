/*
 * Sends diagnostics to Firebase Crashlytics. Events are written as log lines holding a JSON dump
 * of an object, exceptions are logged that way and then recorded as non-fatal reports, and user
 * details are attached as custom keys. Each Crashlytics call is skipped when
 * CrossFirebaseCrashlytics.Current is null.
 */
using LorviVio.Interfaces;
using Newtonsoft.Json;
using Plugin.Firebase.Auth;
using Plugin.Firebase.Crashlytics;
using System;


namespace LorviVio.Services
{
    public class LoggerService : ILoggerService
    {
        public LoggerService()
        {
        }

        public void LogEvent(string eventName, object obj)
        {
            string objAsJson = "";
            try
            {
                // Nulls are dropped and reference loops are cut so object graphs such as
                // exceptions can serialize. If serialization still fails, the error goes to the
                // console and the log line carries an empty payload.
                objAsJson = JsonConvert.SerializeObject(obj, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            CrossFirebaseCrashlytics.Current?.Log($"Event: {eventName}, Event: {objAsJson}");
        }

        public void LogException(string exceptionName, Exception exception)
        {
            // The JSON dump goes to the log first, then the exception is recorded, then unsent
            // reports are sent right away.
            LogEvent(exceptionName, exception);
            CrossFirebaseCrashlytics.Current?.RecordException(exception);
            CrossFirebaseCrashlytics.Current?.SendUnsentReports();
        }

        public void SetUserSpecificKey(string keyName, string keyValue)
        {
            CrossFirebaseCrashlytics.Current?.SetCustomKey(keyName, keyValue);
        }

        public void UpdateUserSpecificKeys(Models.RegisteredUserModel registeredUser, Models.SettingsModel appSettings)
        {
            // Both arguments are dereferenced without checks, so neither may be null.
            // registeredUser.Number also serves as the Crashlytics user id, and each setting is
            // stored as its ToString text.
            CrossFirebaseCrashlytics.Current?.SetUserId(registeredUser.Number);
            SetUserSpecificKey("Number", registeredUser.Number);
            SetUserSpecificKey("Country Code", registeredUser.CountryCode.ToString());
            SetUserSpecificKey("Default HomeView", appSettings.DefaultHomeView.ToString());
            SetUserSpecificKey("Selected Language", appSettings.SelectedLanguage.ToString());
            SetUserSpecificKey("Connection Timeout", appSettings.ConnectionTimeoutS.ToString());
            SetUserSpecificKey("Block All Notifications", appSettings.BlockAllNotifications.ToString());
            SetUserSpecificKey("App DoubleTap Enabled", appSettings.AppRequiresDoubleTapActivations.ToString());
            SetUserSpecificKey("Widget DoubleTap Enabled", appSettings.WidgetRequiresDoubleTapActivations.ToString());
            SetUserSpecificKey("Car App DoubleTap Enabled", appSettings.CarAppRequiresDoubleTapActivations.ToString());
            SetUserSpecificKey("Selected ActionStatus Frame Layout", appSettings.SelectedActionStatusFrameLayout.ToString());
            SetUserSpecificKey("High Contrast Mode", appSettings.HighContrastModeActivated.ToString());
            SetUserSpecificKey("Widget DoubleTap Enabled", appSettings.WidgetRequiresDoubleTapActivations.ToString());
            SetUserSpecificKey("Widget Text To Speech", appSettings.TextToSpeech.ToString());
        }
    }
}
