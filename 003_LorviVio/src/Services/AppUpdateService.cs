/*
 * Checks whether a newer app version exists for the current platform and steers the user toward
 * that platform's store page. CheckAppUpdates drives the flow: it first trusts a required version
 * cached in Preferences, and only when that is not ahead of the installed version does it POST to
 * the version endpoint, refresh the cache and compare the platform's required and latest versions
 * with the installed one. A required update navigates to the update page on the main thread, while
 * an optional one is offered at most once per session and only on every fifth such session,
 * tracked by a persisted counter. Versions are compared as System.Version values, and parse or
 * platform failures are logged and treated as no update.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Prism.Events;
using Newtonsoft.Json;
using Prism.Navigation;
using LorviVio.Events;
using LorviVio.Models.Api.AppUpdates;

namespace LorviVio.Services
{
    internal class AppUpdateService : IAppUpdateService
    {
        private ILegacyApiService _webApiService;
        private INavigationService _navigationService;
        private IAlertService _alertService;
        private ITaskManager _taskManager;
        private ILoggerService _loggerService;
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Number of sessions with an optional update found before the user is reminded; checked
        /// against the persisted counter in CheckAppUpdates.
        /// </summary>
        private const int LatestUpdateAvailableReminderInterval = 5;
        /// <summary>
        /// Instance state, so it resets only when this service is recreated; it keeps the
        /// optional-update reminder logic from running more than once per service lifetime.
        /// </summary>
        private bool _optionalUpdateShowedForSession = false;

        /// <summary>
        /// Only stores the injected services; no call is made here, so any method can be the first
        /// one used.
        /// </summary>
        public AppUpdateService(ILegacyApiService webApiService,
                                INavigationService navigationService, 
                                IAlertService alertService,
                                ITaskManager taskManager,
                                ILoggerService loggerService,
                                IEventAggregator eventAggregator)
        {
            _webApiService = webApiService;
            _navigationService = navigationService;
            _alertService = alertService;
            _taskManager = taskManager;
            _loggerService = loggerService;
            _eventAggregator = eventAggregator;
        }
        public async Task<GetAppVersionResponseApiModel> GetAppVersions()
        {
            // The " Maui" suffix is appended to the platform app name, so the server sees a
            // different name than the plain app name.
            GetAppVersionRequestApiModel getAppVersionModel = new GetAppVersionRequestApiModel
            {
                AppName = AppInfo.Name + " Maui",
            };

            HttpResponseMessage response = await _webApiService.SendPostAsync("AppUpdate",
                                                                              getAppVersionModel,
                                                                              "GetAppVersion",
                                                                              5);
            
            // A failed status becomes an exception with a localized message; CheckAppUpdates
            // catches it, logs it and returns false.
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(LanguageResource.AppUpdateUnableToRetrieveLatestAppVersion); 
            }

            string responseString = await response.Content.ReadAsStringAsync();
            // The body is deserialized as-is; a body of the JSON literal null yields a null model,
            // which SetRequiredUpdateVersionCache skips.
            return JsonConvert.DeserializeObject<GetAppVersionResponseApiModel>(responseString);
        }

        /// <summary>
        /// Opens the store page for the detected platform; the progress and required-update
        /// arguments do not change which page is opened.
        /// </summary>
        public async Task DownloadUpdate(IProgress<float> downloadProgressReference = null, bool isRequiredUpdate = false)
        {
            var platformHardware = PlatformHardware.GetPlatformHardware();

            switch (platformHardware)
            {
                case PlatformHardwareEnum.GoogleAndroid:
                    // On this platform the store address comes from the build-type helper, unlike
                    // the fixed addresses below.
                    await Microsoft.Maui.ApplicationModel.Launcher.TryOpenAsync(AppBuildTypeHelper.GetAppStoreUrl());
                    break;
                case PlatformHardwareEnum.HuaweiAndroid:
                    await Microsoft.Maui.ApplicationModel.Launcher.TryOpenAsync("https://appgallery.huawei.com/app/C107702897");
                    break;
                case PlatformHardwareEnum.Ios:
                    //update ios
                    await Microsoft.Maui.ApplicationModel.Launcher.TryOpenAsync("https://apps.apple.com/us/app/dranono-remote/id1626441948");
                    break;
                // An undetected platform opens nothing and completes normally.
                case PlatformHardwareEnum.Unknown:
                    //do nothing
                    break;
            }
        }

        public bool IsRequiredUpdateAvailable(GetAppVersionResponseApiModel appVersionInfo)
        {
            //cast to Version for safer versioning comparisons
            string apiVersionStr = "";
            string currentVersionStr = "";
            // The two strings are declared before the try so the catch can log whatever values
            // were read before the failure.
            try
            {
                apiVersionStr = GetRequiredVersionFromVersionInfo(appVersionInfo);

                currentVersionStr = GetCurrentVersion();

                // Version comparison orders each numeric part: "1.10" is greater than "1.9", while
                // a plain string comparison would rank "1.9" higher. An empty, null or malformed
                // string makes Parse throw, which lands in the catch.
                return Version.Parse(apiVersionStr) > Version.Parse(currentVersionStr);
            }
            catch (Exception e)
            {
                _loggerService.LogException($"AppUpdateService.IsRequiredUpdateAvailable, API version: {apiVersionStr}, VersionString: {currentVersionStr}", e);
                // Any failure, including the unknown-platform exception from the helper, counts as
                // no required update.
                return false;
            }
        }

        public bool IsLatestUpdateAvailable(GetAppVersionResponseApiModel appVersionInfo)
        {
            //cast to Version for safer versioning comparisons
            string apiVersionStr = "";
            string currentVersionStr = "";
            try
            {
                apiVersionStr = GetLatestVersionFromVersionInfo(appVersionInfo);
                currentVersionStr = GetCurrentVersion();

                // Same comparison as the required check, but against the platform's latest
                // version.
                return Version.Parse(apiVersionStr) > Version.Parse(currentVersionStr);
            }
            catch (Exception e) 
            {
                _loggerService.LogException($"AppUpdateService.IsLatestUpdateAvailable, API version: {apiVersionStr}, VersionString: {currentVersionStr}", e);
                return false;
            }

        }

        /// <summary>
        /// Persists the platform's required version so later CheckAppUpdates calls can redirect
        /// without an API call.
        /// </summary>
        public void SetRequiredUpdateVersionCache(GetAppVersionResponseApiModel appVersionInfo)
        {
            if (appVersionInfo == null)
            {
                return;
            }
            string cachedRequiredVersion = GetRequiredCachedVersion();
            string apiVersion = GetRequiredVersionFromVersionInfo(appVersionInfo);
            // Writes only on change; an unknown platform throws from the helper and, unlike the
            // Is… checks, is not caught here.
            if (cachedRequiredVersion != apiVersion)
            {
                Preferences.Set("CachedRequiredVersion", apiVersion);
            }
        }

        /// <summary>
        /// Picks the required version field for the running platform; any other platform throws.
        /// </summary>
        private string GetRequiredVersionFromVersionInfo(GetAppVersionResponseApiModel appVersionInfo)
        {
            PlatformHardwareEnum platformHardware = PlatformHardware.GetPlatformHardware();

            switch (platformHardware)
            {
                case PlatformHardwareEnum.GoogleAndroid:
                    return appVersionInfo.RequiredAndroidVersion;
                case PlatformHardwareEnum.HuaweiAndroid:
                    return appVersionInfo.RequiredHuaweiVersion;
                case PlatformHardwareEnum.Ios:
                    return appVersionInfo.RequiredIosVersion;
                default:
                    throw new Exception(LanguageResource.UnknownDeviceHardwareError);
            }
        }
        /// <summary>
        /// Same platform mapping as the required lookup, but for the latest version fields.
        /// </summary>
        private string GetLatestVersionFromVersionInfo (GetAppVersionResponseApiModel appVersionInfo)
        {
            PlatformHardwareEnum platformHardware = PlatformHardware.GetPlatformHardware();

            switch (platformHardware)
            {
                case PlatformHardwareEnum.GoogleAndroid:
                    return appVersionInfo.LatestAndroidVersion;
                case PlatformHardwareEnum.HuaweiAndroid:
                    return appVersionInfo.LatestHuaweiVersion;
                case PlatformHardwareEnum.Ios:
                    return appVersionInfo.LatestIosVersion;
                default:
                    throw new Exception(LanguageResource.UnknownDeviceHardwareError);
            }
        }

        public string GetRequiredCachedVersion()
        {
            var currentVersion = GetCurrentVersion();
            // With nothing cached, the installed version is returned, so the cached check compares
            // it with itself and reports no update.
            return Preferences.Get("CachedRequiredVersion", currentVersion);
        }

        /// <summary>
        /// Reports true when the cached required version is ahead of the installed one. After the
        /// user installs that version, the installed value catches up, this turns false, and the
        /// API path runs again.
        /// </summary>
        public bool IsCachedRequiredUpdateAvailable()
        {
            string cachedVersion = "";
            string currentVersion = "";
            try
            {
                currentVersion = GetCurrentVersion();
                cachedVersion = Preferences.Get("CachedRequiredVersion", currentVersion);
                // For example, cached "25" against a current build of "24" gives true on
                // non-Android platforms, where the build number is compared.
                return Version.Parse(cachedVersion) > Version.Parse(currentVersion);
            }
            catch (Exception e)
            {
                _loggerService.LogException($"AppUpdateService.IsCachedRequiredUpdateAvailable, CachedVersion: {cachedVersion}, VersionString: {currentVersion}", e);
                return false;
            }
        }

        /// <summary>
        /// Gets the version of the app used for update comparisons
        /// (the version on Android, the build on other platforms)
        /// </summary>
        /// <returns>Current app version</returns>
        public string GetCurrentVersion()
        {
            //versioning works differently on ios
            return PlatformHardware.IsAndroid() ? VersionTracking.CurrentVersion : VersionTracking.CurrentBuild;
        }

        /// <summary>
        /// Checks for various types of app updates, required and suggested, and if available will 
        /// navigate the app to the AppUpdatesPage where it can be downloaded 
        /// </summary>
        /// <returns>True if an update is available, false if no update is available</returns>
        public async Task<bool> CheckAppUpdates()
        {
            // Every exception inside, from the network, parsing or platform lookup, is caught
            // below and yields false.
            try
            {
                //there are various layers that are validated
                //public API available version information
                //cached messaging that may have told the user an update is required

                //public api requests are expensive and we check for app updates on multiple app startup points
                //public api requests are also somewhat slower and if we use the cached info for now its much faster

                if (IsCachedRequiredUpdateAvailable())
                {
                    //if there is a cached required update
                    //redirect the user to the update page
                    await _taskManager.InvokeOnMainThreadAsync(async () =>
                    {
                        // The same navigation runs for a cached or a freshly fetched required
                        // update.
                        var appUpdateResultsNavParameters = new NavigationParameters();
                        // The update page receives this flag set to true in both required-update
                        // paths.
                        appUpdateResultsNavParameters.Add("AppUpdatePageForceToRootNavigationModel", true);
                        //force root change so that modals fire off and on back if it's cached it will return back
                        _eventAggregator.GetEvent<RootChangedEvent>().Publish();
                        // The path starts with "/", which in Prism navigation replaces the whole
                        // stack, so the update page becomes the root.
                        await _navigationService.NavigateAsync("/NavigationPage/AppUpdatesPage", appUpdateResultsNavParameters);
                    });
                    // Returns before any API call, so a cached required update never triggers a
                    // network request.
                    return true;
                }

                // Reached only when no cached required update is pending.
                GetAppVersionResponseApiModel appVersionInfo = await GetAppVersions();

                // The cache is refreshed before the comparison, so the next call can redirect
                // without an API call even if navigation here fails.
                SetRequiredUpdateVersionCache(appVersionInfo);

                if (IsRequiredUpdateAvailable(appVersionInfo))
                {
                    await _taskManager.InvokeOnMainThreadAsync(async () =>
                    {
                        var appUpdateResultsNavParameters = new NavigationParameters();
                        appUpdateResultsNavParameters.Add("AppUpdatePageForceToRootNavigationModel", true);

                        //force root change so that modals fire off and on back if it's cached it will return back
                        _eventAggregator.GetEvent<RootChangedEvent>().Publish();
                        await _navigationService.NavigateAsync("/NavigationPage/AppUpdatesPage", appUpdateResultsNavParameters);
                    });
                    return true;
                }
                
                if (IsLatestUpdateAvailable(appVersionInfo))
                {
                    // A later call in the same session still reports true, but shows nothing and
                    // leaves the counter unchanged.
                    if(_optionalUpdateShowedForSession) //only show the optional update popup once per app session
                    {
                        return true;
                    }
                    
                    // Set before the counter logic, so the counter rises at most once per session.
                    _optionalUpdateShowedForSession = true;

                    int latestUpdateAvailableCounter = Preferences.Get("LatestUpdateAvailableReminderCount", 0);
                    // Pre-increment stores and tests the new value: a stored 3 becomes 4, which is
                    // below 5, so nothing is shown; a stored 4 becomes 5 and falls through to the
                    // reminder.
                    Preferences.Set("LatestUpdateAvailableReminderCount", ++latestUpdateAvailableCounter);
                    if (latestUpdateAvailableCounter < LatestUpdateAvailableReminderInterval)
                    {
                        return true;
                    }

                    // Reset before prompting, so the next reminder comes after another five
                    // counted sessions whether or not the user accepts.
                    Preferences.Set("LatestUpdateAvailableReminderCount", 0);

                    // On this platform the store page opens directly with no alert.
                    if (PlatformHardware.IsGoogleAndroid())
                    {
                        await DownloadUpdate();
                        return true;
                    }
                        
                    //for optional updates, other platforms get an alert at the reminder interval
                    if(await _alertService.DisplayAlert(LanguageResource.AppUpdateOptionalAppUpdatePopupTitle,
                                                        LanguageResource.AppUpdateOptionalAppUpdatePopupBody,
                                                        LanguageResource.AppUpdateOptionalAppUpdatePopupUpdateActionText,
                                                        LanguageResource.AppUpdateOptionalAppUpdatePopupLaterActionText))
                    {
                        // Only the update action opens the store; the later action falls through.
                        await DownloadUpdate();
                        return true;
                    }
                    // Declining still reports true because an update exists.
                    return true;
                }

            }
            catch(Exception e)
            {
                // Logged so that failed checks can be traced without showing any message to the
                // user.
                _loggerService.LogException("AppUpdateService.CheckAppUpdates", e);

                //dont need to interrupt the user experience for API errors
                return false;
            }

            // Reached only when no update was found, so callers get false.
            return false;
        }
    }
}
