using BoilerplateGenerator;
using Microsoft.Maui.Storage;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Api.AppUpdates;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Threading.Tasks;

namespace LorviVio.ViewModels.AppSettings
{
    class AppUpdatesPageViewModel : BindableBase, IInitialize, INavigationAware, INavigatedAware
    {
        public AppUpdatesPageViewModel(IAppUpdateService updateService, ITaskManager taskManager, INavigationService navigationService, ILoggerService loggerService, IEventAggregator eventAggregator)
        {
            _updateService = updateService;
            _taskManager = taskManager;
            _navigationService = navigationService;
            _loggerService = loggerService;
            _eventAggregator = eventAggregator;
            _errorMessage = "";
            _requiredAppVersion = "";
            _currentAppVersion = "";
            _latestAppVersion = "";
            _latestAppVersionUpdateSize = "";
            _downloadButtonText = "";
            _appUpdateLabelText = "";
            _downloadText = "";
            _checkAppVersionsOnAppearing = true;
            _downloadUpdateCommandTapLock = new TapLock();
            _skipUpdateCommandTapLock = new TapLock();
        }

        #region Properties
        [PrismProperty]
        bool _isRequiredUpdate;

        [PrismProperty]
        bool _isUpdateAvailable;

        [PrismProperty]
        bool _showCircularProgressIndicator;

        [PrismProperty]
        bool _showAppVersions;

        [PrismProperty]
        bool _isDownloadButtonEnabled;

        [PrismProperty]
        bool _hasBackButton;

        [PrismProperty]
        bool _isSkipButtonVisible;

        [PrismProperty]
        bool _isDownloadProgressIndeterminate;

        [PrismProperty]
        string _errorMessage;

        [PrismProperty]
        string _requiredAppVersion;

        [PrismProperty]
        string _currentAppVersion;

        [PrismProperty]
        string _latestAppVersion;

        [PrismProperty]
        string _latestAppVersionUpdateSize;

        [PrismProperty]
        string _downloadButtonText;

        [PrismProperty]
        string _appUpdateLabelText;

        [PrismProperty]
        string _downloadText;

        [PrismProperty]
        double _downloadProgress;

        IAppUpdateService _updateService;
        ITaskManager _taskManager;
        INavigationService _navigationService;
        ILoggerService _loggerService;
        IEventAggregator _eventAggregator;

        public Progress<float> DownloadProgressReference;

        bool _checkAppVersionsOnAppearing;

        bool _canCancelDownload;

        bool _isPageTapLocked;

        TapLock _downloadUpdateCommandTapLock;

        DelegateCommand _downloadUpdateCommand;

        TapLock _skipUpdateCommandTapLock;

        DelegateCommand _skipUpdateCommand;
        #endregion

        #region Bindable properties
        public bool IsRequiredUpdate
        {
            get => _isRequiredUpdate;
            set => SetProperty(ref _isRequiredUpdate, value);
        }

        public bool IsUpdateAvailable
        {
            get => _isUpdateAvailable;
            set => SetProperty(ref _isUpdateAvailable, value);
        }

        public bool ShowCircularProgressIndicator
        {
            get => _showCircularProgressIndicator;
            set => SetProperty(ref _showCircularProgressIndicator, value);
        }

        public bool ShowAppVersions
        {
            get => _showAppVersions;
            set => SetProperty(ref _showAppVersions, value);
        }

        public bool IsDownloadButtonEnabled
        {
            get => _isDownloadButtonEnabled;
            set => SetProperty(ref _isDownloadButtonEnabled, value);
        }

        public bool HasBackButton
        {
            get => _hasBackButton;
            set => SetProperty(ref _hasBackButton, value);
        }

        public bool IsSkipButtonVisible
        {
            get => _isSkipButtonVisible;
            set => SetProperty(ref _isSkipButtonVisible, value);
        }

        public bool IsDownloadProgressIndeterminate
        {
            get => _isDownloadProgressIndeterminate;
            set => SetProperty(ref _isDownloadProgressIndeterminate, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public string RequiredAppVersion
        {
            get => _requiredAppVersion;
            set => SetProperty(ref _requiredAppVersion, value);
        }

        public string CurrentAppVersion
        {
            get => _currentAppVersion;
            set => SetProperty(ref _currentAppVersion, value);
        }

        public string LatestAppVersion
        {
            get => _latestAppVersion;
            set => SetProperty(ref _latestAppVersion, value);
        }

        public string LatestAppVersionUpdateSize
        {
            get => _latestAppVersionUpdateSize;
            set => SetProperty(ref _latestAppVersionUpdateSize, value);
        }

        public string DownloadButtonText
        {
            get => _downloadButtonText;
            set => SetProperty(ref _downloadButtonText, value);
        }

        public string AppUpdateLabelText
        {
            get => _appUpdateLabelText;
            set => SetProperty(ref _appUpdateLabelText, value);
        }

        public string DownloadText
        {
            get => _downloadText;
            set => SetProperty(ref _downloadText, value);
        }

        public double DownloadProgress
        {
            get => _downloadProgress;
            set => SetProperty(ref _downloadProgress, value);
        }
        #endregion

        #region Page lifecycle
        public void Initialize(INavigationParameters parameters)
        {
            // Check for "force to root" parameter based on whether the app has finished configuring
            // Application not configured = not from root page!
            var onMainApp = parameters.GetValue<bool>("AppUpdatePageForceToRootNavigationModel");
            // When forced to root the page is the first page of the stack, so no back button is
            // shown.
            HasBackButton = !onMainApp;

            // Progress<T> captures the synchronization context at construction, but the handler
            // still re-dispatches to the main thread so reports from any thread are safe to apply.
            DownloadProgressReference = new Progress<float>(DownloadProgressUpdatedHandler);

            // Runs off the UI thread so the network call does not block page setup; every property
            // change inside GetAppVersions is marshalled back through the task manager. Any
            // exception is caught there, so this discarded task does not fault silently with an
            // unhandled error.
            _ = Task.Run(async () => await GetAppVersions());
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
        #endregion

        #region Async page setup
        async Task GetAppVersions()
        {
            try
            {
                // Load app version response data
                _taskManager.InvokeOnMainThread(() =>
                {
                    ShowCircularProgressIndicator = true;
                    DownloadText = LanguageResource.AppUpdateRetrievingVersionInfo;
                });

                // Try getting online app versions from Central Services
                var appVersionInfo = await _updateService.GetAppVersions();

                // Store the required version privately for updating required update when offline
                _updateService.SetRequiredUpdateVersionCache(appVersionInfo);

                // Awaited, so a failure while showing the versions (a "null" reply) lands in the catch.
                await _taskManager.InvokeOnMainThreadAsync(() =>
                {
                    DisplayAppVersion(appVersionInfo);
                    return Task.CompletedTask;
                });
            }
            catch (Exception)
            {
                _taskManager.InvokeOnMainThread(() =>
                {
                    // Reached when the online lookup, the cache write or showing the versions fails. Only a previously
                    // cached required version can force an update offline; without one the page
                    // falls back to "Done" and never offers a download it cannot justify.
                    if (_updateService.IsCachedRequiredUpdateAvailable())
                    {
                        // Show the LBL-31 offline required update warning
                        AppUpdateLabelText = LanguageResource.AppUpdateOfflineRequiredUpdate;
                        // The backing field is set directly here because nothing on the page binds
                        // to IsRequiredUpdate; the download handler reads the field to decide
                        // between "Download again" and "Done".
                        _isRequiredUpdate = true;
                        IsUpdateAvailable = true;
                        ShowAppVersions = true;
                        CurrentAppVersion = _updateService.GetCurrentVersion();
                        RequiredAppVersion = _updateService.GetRequiredCachedVersion();
                        DownloadButtonText = LanguageResource.AppUpdateDownloadUpdateButtonText;

                        IsDownloadButtonEnabled = true;
                    }
                    else
                    {
                        // Show the LBL-29 unknown latest version message
                        AppUpdateLabelText = LanguageResource.AppUpdateOfflineUnknownUpdate;
                        _isRequiredUpdate = false;
                        IsUpdateAvailable = false;
                        DownloadButtonText = LanguageResource.Done;
                    }

                    ShowCircularProgressIndicator = false;
                });
            }
        }

        void DisplayAppVersion(GetAppVersionResponseApiModel appVersionInfo)
        {
            // Read locally from the installed app, so it is shown even when the hardware switch
            // below hits the default case.
            CurrentAppVersion = _updateService.GetCurrentVersion();

            // Display versions based on the platform hardware, performing various checks on the info
            switch (PlatformHardware.GetPlatformHardware())
            {
                case PlatformHardwareEnum.Ios:
                    RequiredAppVersion = appVersionInfo.RequiredIosVersion;
                    LatestAppVersion = appVersionInfo.LatestIosVersion;
                    LatestAppVersionUpdateSize = ""; // Doesn't exist for iOS - do not nullify yet
                    break;
                case PlatformHardwareEnum.GoogleAndroid:
                    RequiredAppVersion = appVersionInfo.RequiredAndroidVersion;
                    LatestAppVersion = appVersionInfo.LatestAndroidVersion;
                    LatestAppVersionUpdateSize = ""; // Doesn't exist for Google Android - do not nullify yet
                    break;
                case PlatformHardwareEnum.HuaweiAndroid:
                    RequiredAppVersion = appVersionInfo.RequiredHuaweiVersion;
                    LatestAppVersion = appVersionInfo.LatestHuaweiVersion;
                    // Only Huawei provides a size; the other platforms keep an empty string, which
                    // the label code treats as "no size" to pick the button text without a size.
                    LatestAppVersionUpdateSize = appVersionInfo.LatestHuaweiUpdateSizeMegabytes.ToString();

                    break;
                // Unknown hardware leaves the spinner running and no label text, because
                // UpdateAppUpdateLabelText is skipped; only ErrorMessage is set.
                default:
                    ErrorMessage = LanguageResource.UnknownDeviceHardwareError;
                    return;
            }

            UpdateAppUpdateLabelText(appVersionInfo);

            ShowAppVersions = true;
        }


        void UpdateAppUpdateLabelText(GetAppVersionResponseApiModel appVersionInfo)
        {
            ShowCircularProgressIndicator = false;

            // Required is checked before latest, and each branch returns, so a required update
            // always wins and hides the Skip button.
            if (_updateService.IsRequiredUpdateAvailable(appVersionInfo))
            {
                _isRequiredUpdate = true;
                IsUpdateAvailable = true;

                // Set update availability text
                AppUpdateLabelText = LanguageResource.AppUpdateOnlineRequiredUpdate;

                // If no size information is available for the required update, display the update button without it
                DownloadButtonText = this.LatestAppVersionUpdateSize == ""
                    ? LanguageResource.AppUpdateDownloadUpdateButtonText
                    : string.Format(LanguageResource.AppUpdateDownloadUpdateButtonTextWithDownloadSize, this.LatestAppVersionUpdateSize);

                IsDownloadButtonEnabled = true;
                IsSkipButtonVisible = false;
                return;
            }

            // If a required update exists, this is unreachable as the Required logic ends the method before hitting this code!
            // Do not check for latest update if that fails, we do not want to default to download the app updates
            if (_updateService.IsLatestUpdateAvailable(appVersionInfo))
            {
                _isRequiredUpdate = false;
                IsUpdateAvailable = true;

                AppUpdateLabelText = LanguageResource.AppUpdateOnlineLatestUpdate;

                // If no size information is available for the latest update, display the update button without it
                DownloadButtonText = this.LatestAppVersionUpdateSize == ""
                    ? LanguageResource.AppUpdateDownloadUpdateButtonText
                    : string.Format(LanguageResource.AppUpdateDownloadUpdateButtonTextWithDownloadSize, this.LatestAppVersionUpdateSize);

                IsSkipButtonVisible = true;
                IsDownloadButtonEnabled = true;
                return;
            }

            // No updates available
            IsUpdateAvailable = false;
            AppUpdateLabelText = LanguageResource.AppUpdateRunningLatestVersion;
            DownloadButtonText = LanguageResource.Done;
            IsSkipButtonVisible = true;
        }
        #endregion

        #region Async PositiveButtonCommand
        void DownloadProgressUpdatedHandler(float progressFraction)
    {
        _taskManager.InvokeOnMainThread(() =>
        {
            // Work around for MAUI 8.0 Android progress indicator not showing
            // MAUI specification reference: https://learn.microsoft.com/en-us/dotnet/maui/user-interface/controls/progressbar?view=net-maui-8.0#platform-specific-appearance
            // Issue reference: https://github.com/dotnet/maui/issues/19007
            IsDownloadProgressIndeterminate = false;
            // The reported fraction runs from 0 to 1, while the bar here is set on a 0 to 100
            // scale; e.g. 0.375 gives 37.5.
            DownloadProgress = progressFraction * 100;

            // Formatted to at least two digits with rounding, so 0.05 shows "05" and 0.375 shows
            // "38".
            DownloadText = (progressFraction * 100).ToString("00");

            // A fraction of zero or below is treated as a failed download and replaces the
            // percentage text; the check runs after the percentage so the error text wins.
            if (progressFraction <= 0)
            {
                DownloadText = LanguageResource.AppUpdateUnableToDownloadUpdateError;
            }
            // At or above one, the completion text replaces the percentage.
            if (progressFraction >= 1)
            {
                DownloadText = LanguageResource.AppUpdateDownloadComplete;
                _canCancelDownload = false;
            }
        });
    }

        [PrismTapLockCommand]
        async Task DownloadUpdateCommandHandler()
        {
            try
            {
                // If the device is already on the latest version, return directly to the main page via the LoginPage
                if (IsUpdateAvailable == false)
                {
                    await PopPage();
                    return;
                }

                // Check for Google Android
                if (PlatformHardware.IsGoogleAndroid())
                {
                    // Stops the version lookup from repeating once a store update has been
                    // launched, so the changed labels are not overwritten.
                    _checkAppVersionsOnAppearing = false; // Do not redownload app versions!

                    AppUpdateLabelText = LanguageResource.AppUpdateLaunchedGooglePlayUpdate;

                    // Only show the "Download again" button text if a required update is available
                    if (_isRequiredUpdate == true)
                        DownloadButtonText = LanguageResource.AppUpdateLaunchDownloadAgainButtonText;
                    // If it is a latest update, the user can move onto the main app, recommending to try to download
                    // again from GP or using the "Skip" button to not download
                    else
                    {
                        // For an optional update, clearing IsUpdateAvailable makes the next tap of
                        // this button call PopPage instead of launching the store again.
                        IsUpdateAvailable = false;
                        DownloadButtonText = LanguageResource.Done;
                    }
                }
                // Check for Huawei Android
                if (PlatformHardware.IsHuaweiAndroid())
                {
                    _checkAppVersionsOnAppearing = false; // Do not redownload app versions!

                    // Only show the "Download again" button text if a required update is available
                    if (_isRequiredUpdate == true)
                        DownloadButtonText = LanguageResource.AppUpdateLaunchDownloadAgainButtonText;
                    // If it is a latest update, the user can move onto the main app, recommending to try to download
                    // again or using the "Skip" button to not download
                    else
                    {
                        IsUpdateAvailable = false;
                        DownloadButtonText = LanguageResource.Done;
                    }
                }
                // Check for Apple iOS
                if (PlatformHardware.IsIos())
                {
                    _checkAppVersionsOnAppearing = false; // Do not redownload app versions!

                    AppUpdateLabelText = LanguageResource.AppUpdateLaunchedAppleAppStoreUpdate;

                    // Only show the "Download again" button text if a required update is available
                    if (_isRequiredUpdate == true)
                        DownloadButtonText = LanguageResource.AppUpdateLaunchDownloadAgainButtonText;
                    // If it is a latest update, the user can move onto the main app, recommending to try to download
                    // again from the App Store or using the "Skip" button to not download
                    else
                    {
                        IsUpdateAvailable = false;
                        DownloadButtonText = LanguageResource.Done;
                    }
                }

                // Called after the labels change so the user sees the new state even if the store
                // launch takes time; failures land in the catch and show the exception message.
                await _updateService.DownloadUpdate(DownloadProgressReference, _isRequiredUpdate);

                _canCancelDownload = false;
            }
            catch (Exception ex)
            {
                // The message is shown as is and the exception is logged under this page's name.
                ErrorMessage = ex.Message;
                _loggerService.LogException("AppUpdatePage.DownloadUpdateCommandHandler", ex);
            }
        }

        async Task PopPage()
        {
            // Login page reached because it is the start page, just like the languages page and terms of service pages,
            // forward directly to home IF the app is configured and from the app
            bool appIsConfigured = Preferences.Get("AppIsConfigured", false);
            // A stack of one means this page is the root, so there is nothing to go back to; a
            // configured app is sent to the home shell with an absolute URI that replaces the
            // stack.
            if (Microsoft.Maui.Controls.Application.Current is not null &&
                Microsoft.Maui.Controls.Application.Current.MainPage is not null &&
                Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack.Count == 1 &&
                appIsConfigured == true)
            {
                await _navigationService.NavigateAsync("/NavigationPage/HomeShell");
                return;
            }

            // A configured app with pages beneath this one returns to the existing root.
            if (appIsConfigured == true)
            {
                await _navigationService.GoBackToRootAsync();
                return;
            }

            // Load completed during app configuring
            _eventAggregator.GetEvent<LorviVio.Events.RootChangedEvent>().Publish();
            await _navigationService.NavigateAsync("/NavigationPage/DataDeclarationPage");
        }

        [PrismTapLockCommand]
        async Task SkipUpdateCommandHandler()
        {
            await PopPage();
        }
        #endregion

        #region Commands
        public TapLock DownloadUpdateCommandTapLock
        {
            get => _downloadUpdateCommandTapLock;
            set => SetProperty(ref _downloadUpdateCommandTapLock, value);
        }

        public DelegateCommand DownloadUpdateCommand =>
            _downloadUpdateCommand ??= new DelegateCommand(DownloadUpdateCommandHandlerTapLock);

        void DownloadUpdateCommandHandlerTapLock()
        {
            if (_isPageTapLocked)
                return;

            // The flag is shared by both commands and set before dispatching, so a second tap on
            // either button is dropped until the first handler finishes; the finally block always
            // clears it, even when the handler throws.
            _isPageTapLocked = true;
            // Dispatched so the async handler runs on the UI thread; the command returns at once,
            // and the flag stays set until the dispatched work ends.
            Microsoft.Maui.Controls.Application.Current.Dispatcher.Dispatch(async () =>
            {
                try
                {
                    // The TapLock wraps the handler as a second guard on this one command.
                    await DownloadUpdateCommandTapLock.RunAsync(async () => await DownloadUpdateCommandHandler());
                }
                finally
                {
                    _isPageTapLocked = false;
                }
            });
        }

        public TapLock SkipUpdateCommandTapLock
        {
            get => _skipUpdateCommandTapLock;
            set => SetProperty(ref _skipUpdateCommandTapLock, value);
        }

        public DelegateCommand SkipUpdateCommand =>
            _skipUpdateCommand ??= new DelegateCommand(SkipUpdateCommandHandlerTapLock);

        void SkipUpdateCommandHandlerTapLock()
        {
            if (_isPageTapLocked)
                return;

            // Shares the page-wide flag with the download command, so Skip is ignored while a
            // download is being launched and the reverse.
            _isPageTapLocked = true;
            Microsoft.Maui.Controls.Application.Current.Dispatcher.Dispatch(async () =>
            {
                try
                {
                    await SkipUpdateCommandTapLock.RunAsync(async () => await SkipUpdateCommandHandler());
                }
                finally
                {
                    _isPageTapLocked = false;
                }
            });
        }
        #endregion
    }
}
