using BoilerplateGenerator;
using EnumsNET;
using MauiIcons.Material.Outlined;
using LorviVio.Database;
using LorviVio.Enums.Security;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Models.Security;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using LorviVio.Utilities;
using Plugin.Fingerprint.Abstractions;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

#if ANDROID
using Plugin.Fingerprint;
#endif

namespace LorviVio.ViewModels.AppSettings
{
    [BoilerplateGenerator(GenerateNativeClass = true, GenerateINavigationAware = true, IncludeLogging = false)]
    partial class AppSettingsPageViewModel : BindableBase, IInitialize, INavigationAware, INavigatedAware
    {
        [PrismProperty] internal bool _isInitializing = true;
        [PrismProperty] internal ObservableCollection<SettingsMenuItemModel> _filteredMenuItems = new();
        [PrismProperty] private string _searchText = "";
        [PrismTapLockCommand] public void SearchTextChangedCommandHandler() { if (!string.IsNullOrWhiteSpace(_searchText)) { FilteredMenuItems = new ObservableCollection<SettingsMenuItemModel>(_settingsMenuItems.Where(
                               item => item.SearchTags.Any(tag => tag.IndexOf(_searchText, StringComparison.OrdinalIgnoreCase) >= 0))); } else { FilteredMenuItems = new ObservableCollection<SettingsMenuItemModel>(_settingsMenuItems); } }
        [PrismTapLockCommand] private async Task AboutTappedCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.AboutPage));
        [PrismTapLockCommand] private async Task SmartSettingsTappedCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.SmartSettingsPage));
        [PrismTapLockCommand] private async Task UltraSettingsTappedCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.UltraSettingsPage));
        [PrismTapLockCommand] private async Task BackupManagementTappedCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.BackupManagementPage));
        [PrismTapLockCommand] private async Task DoubleTapTappedCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.DoubleTapPage));
        [PrismTapLockCommand] private async Task AppearanceTappedCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.AppearancePage));
        [PrismTapLockCommand] private async Task TextToSpeechCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.TextToSpeechPage));
        [PrismTapLockCommand] private async Task HomePageCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.DefaultHomeTabPage));
        [PrismTapLockCommand] private async Task LanguageSelectionPageCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.LanguageSelectionPage));
        [PrismTapLockCommand] private async Task SecurityCommandHandler() { if ((await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.Always)).AuthenticationStatus == UserAuthenticationStatusEnum.AuthenticationSuccess) { await _navigationService.NavigateAsync(nameof(Views.AppSettings.SecurityPage)); } }
        [PrismTapLockCommand] private async Task GeoActionsCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.GeoActions.GeoActionListPage));
        [PrismTapLockCommand] private async Task AccessSharingTappedCommandHandler() { if (Connectivity.NetworkAccess == NetworkAccess.Internet) { await _navigationService.NavigateAsync(nameof(Views.AccessSharing.AccessSharingPage)); } else { await _alertService.DisplayAlert(LanguageResource.VisitorAccessSharingTitle, LanguageResource.InternetAccessRequired, LanguageResource.Ok); } }
        [PrismTapLockCommand] private async Task UserInformationTappedCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.UserInformationPage));
        [PrismTapLockCommand] private async Task DeveloperOptionsTappedCommandHandler() => await _navigationService.NavigateAsync(nameof(Views.AppSettings.DeveloperOptionsPage));

        ITaskManager _taskManager;
        INavigationService _navigationService;
        IDatabaseService _databaseService;
        ILoggerService _loggerService;
        IUserAuthenticationService _userAuthenticationService;
        IAlertService _alertService;

        List<SettingsMenuItemModel> _settingsMenuItems = new();
        SettingsModel _settings;

        public AppSettingsPageViewModel(ITaskManager taskManager, INavigationService navigationService, IDatabaseService databaseService, ICustomToastService toastService, 
                                        ILoggerService loggerService, IUserAuthenticationService userAuthenticationService, IAlertService alertService, 
                                        IEventAggregator eventAggregator)
        {
            _taskManager = taskManager;
            _navigationService = navigationService;
            _databaseService = databaseService;
            _loggerService = loggerService;
            _userAuthenticationService = userAuthenticationService;
            _alertService = alertService;
        }

        public void Initialize(INavigationParameters parameters)
        {
            Task.Run(async () =>
            {
                var menuItems = await GenerateSettingsItems();

                _settingsMenuItems = new List<SettingsMenuItemModel>(menuItems);

                _taskManager.InvokeOnMainThread(() =>
                {
                    IsInitializing = false;
                    FilteredMenuItems = new ObservableCollection<SettingsMenuItemModel>(_settingsMenuItems);
                });
            });
        }


        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (IsInitializing)
            {
                return;
            }

            if (parameters.ContainsKey("LanguageSelectionPageNavigationModel"))
            {
                var languageSelectionNavigationParameters = parameters.GetValue<LanguageSelectionPageNavigationModel>("LanguageSelectionPageNavigationModel");

                if (languageSelectionNavigationParameters.SelectedLanguageChanged)
                {
                    NavigationParameters settingsLoadingNavParams = new()
                    {
                    { "SettingsLoadingPageNavigationModel", new SettingsLoadingPageNavigationModel()
                        {
                            Title = LanguageResource.ApplyingLanguage,
                            SettingsLoadingType = SettingsLoadingType.ApplyingLanguage
                        }
                    }
                };

                    _ = _navigationService.NavigateAsync(nameof(Views.AppSettings.SettingsLoadingPage), settingsLoadingNavParams);
                }
            }

            if (parameters.ContainsKey("AppearanceSelectionPageNavigationModel"))
            {
                var appearanceSelectionPageNavigationParameter = parameters.GetValue<AppearanceSelectionPageNavigationModel>("AppearanceSelectionPageNavigationModel");

                if (appearanceSelectionPageNavigationParameter.SelectedAppearanceSettingChanged)
                {
                    NavigationParameters settingsLoadingNavParams = new()
                    {
                    { "SettingsLoadingPageNavigationModel", new SettingsLoadingPageNavigationModel()
                        {
                            Title = LanguageResource.ApplyingAppearanceSettings,
                            SettingsLoadingType = SettingsLoadingType.ApplyingAppearanceSettings
                        }
                    }
                };

                    _ = _navigationService.NavigateAsync(nameof(Views.AppSettings.SettingsLoadingPage), settingsLoadingNavParams);
                }
            }

            if (parameters.ContainsKey("BackupManagementPageNavigationModel"))
            {
                var backupManagementNavigationModel = parameters.GetValue<BackupManagementPageNavigationModel>("BackupManagementPageNavigationModel");

                if (backupManagementNavigationModel.SelectedAppearanceSettingChanged)
                {
                    NavigationParameters settingsLoadingNavParams = new()
                    {
                        { "SettingsLoadingPageNavigationModel", new SettingsLoadingPageNavigationModel()
                            {
                                Title = LanguageResource.ApplyingAppearanceSettings,
                                SettingsLoadingType = SettingsLoadingType.ApplyingAppearanceSettings
                            }
                        }
                    };

                    _ = _navigationService.NavigateAsync(nameof(Views.AppSettings.SettingsLoadingPage), settingsLoadingNavParams);
                }
            }

            Task.Run(async () =>
            {
                var menuItems = await GenerateSettingsItems();

                int i = 0;

                bool rebuildRequired = false;

                foreach (var menuItem in _settingsMenuItems)
                {
                    if (menuItem.IsVisible != menuItems[i].IsVisible)
                    {
                        rebuildRequired = true;
                        break;
                    }

                    if (menuItem.SelectedSettingsText != menuItems[i].SelectedSettingsText)
                    {
                        menuItem.SelectedSettingsText = menuItems[i].SelectedSettingsText;
                    }

                    i += 1;
                }

                _taskManager.InvokeOnMainThread(() =>
                {
                    if (rebuildRequired)
                    {
                        _settingsMenuItems = menuItems;
                        FilteredMenuItems = new ObservableCollection<SettingsMenuItemModel>(_settingsMenuItems);
                    }
                });
            });
        }

        async Task<string> GetSecuritySelectedText()
        {
            var securityConfiguration = await _userAuthenticationService.GetAuthenticationConfiguration();
            return securityConfiguration.FingerprintEnabled == true ? LanguageResource.Biometrics : securityConfiguration.PinEnabled == true ? LanguageResource.Pin : LanguageResource.None;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        async Task<List<SettingsMenuItemModel>> GenerateSettingsItems()
        {
            // Get current settings values..

            _settings = await _databaseService.GetSettingsAsync();
            var securitySelectedText = await GetSecuritySelectedText();
            var developerModeActive = Preferences.Get("DeveloperModeActive", false);
            var deviceIsHuaweiAndroid = PlatformHardware.IsHuaweiAndroid();

            List<SettingsMenuItemModel> menuItems =
            [
                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.About,
                    Description = LanguageResource.AboutDescription,
                    Icon = MaterialOutlinedIcons.Info,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.About, LanguageResource.AboutDescription ],
                    OnTappedCommand = AboutTappedCommand,
                    AutomationID = (LanguageResource.About + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.HomePageTitle,
                    Description = LanguageResource.HomePageDescription,
                    Icon = MaterialOutlinedIcons.Home,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.HomePageTitle, LanguageResource.HomePageDescription ],
                    OnTappedCommand = HomePageCommand,
                    SelectedSettingsText = LanguageHelpers.Translate(_settings.DefaultHomeView.AsString(EnumFormat.Description) ?? ""),
                    AutomationID = (LanguageResource.HomePageTitle + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.VisitorAccessSharingTitle,
                    Description = LanguageResource.VisitorAccessSharingDescription,
                    Icon = MaterialOutlinedIcons.Wifi,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.VisitorAccessSharingTitle, LanguageResource.VisitorAccessSharingDescription ],
                    OnTappedCommand = AccessSharingTappedCommand,
                    AutomationID = (LanguageResource.VisitorAccessSharingTitle + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.Security,
                    Description = LanguageResource.SecurityDescription,
                    Icon = MaterialOutlinedIcons.Fingerprint,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.Security, LanguageResource.SecurityDescription ],
                    OnTappedCommand = SecurityCommand,
                    SelectedSettingsText = securitySelectedText,
                    AutomationID = (LanguageResource.Security + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.GeoActions,
                    Description = LanguageResource.GeoActionsDescription,
                    Icon = MaterialOutlinedIcons.LocationOn,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.GeoActions, LanguageResource.GeoActionsDescription ],
                    OnTappedCommand = GeoActionsCommand,
                    IsVisible = !deviceIsHuaweiAndroid,
                    AutomationID = (LanguageResource.GeoActions + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.SmartSettingsTitle,
                    Description = LanguageResource.SmartSettingsDescription,
                    Icon = MaterialOutlinedIcons.Build,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.SmartSettingsTitle, LanguageResource.SmartSettingsDescription ],
                    OnTappedCommand = SmartSettingsTappedCommand,
                    SelectedSettingsText = $"{_settings.ConnectionTimeoutS} {LanguageResource.Seconds}",
                    AutomationID = (LanguageResource.SmartSettingsTitle + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.UltraSettingsTitle,
                    Description = LanguageResource.UltraSettingsDescription,
                    Icon = MaterialOutlinedIcons.BatteryAlert,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.UltraSettingsTitle, LanguageResource.UltraSettingsDescription, LanguageResource.DisableBatteryOptimizationTitle ],
                    OnTappedCommand = UltraSettingsTappedCommand,
                    AutomationID = (LanguageResource.UltraSettingsTitle + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.DoubleTapTitle,
                    Description = PlatformHardware.IsIos() ? LanguageResource.DoubleTapIosDescription : LanguageResource.DoubleTapDescription,
                    Icon = MaterialOutlinedIcons.Abc,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.DoubleTapTitle, LanguageResource.DoubleTapDescription, LanguageResource.DoubleTapIosDescription ],
                    OnTappedCommand = DoubleTapTappedCommand,
                    SelectedSettingsText = GetDoubleTapActions(),
                    AutomationID = (LanguageResource.DoubleTapTitle + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.Appearance,
                    Description = LanguageResource.AppearanceDescription,
                    Icon = MaterialOutlinedIcons.AccessibilityNew,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.Appearance, LanguageResource.AppearanceDescription, LanguageResource.ActionStatusFrameLayoutCompact, LanguageResource.ActionStatusFrameLayoutComfortable, LanguageResource.HighContrastMode ],
                    OnTappedCommand = AppearanceTappedCommand,
                    SelectedSettingsText = LanguageHelpers.Translate(_settings.SelectedActionStatusFrameLayout.AsString(EnumFormat.Description) ?? ""),
                    AutomationID = (LanguageResource.Appearance + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.LanguageSelectionTitle,
                    Description = LanguageResource.LanguageSelectionDescription,
                    Icon = MaterialOutlinedIcons.Chat,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.LanguageSelectionTitle, LanguageResource.LanguageSelectionDescription ],
                    OnTappedCommand = LanguageSelectionPageCommand,
                    SelectedSettingsText = LanguageHelpers.Translate(_settings.SelectedLanguage.AsString(EnumFormat.Description) ?? ""),
                    AutomationID = (LanguageResource.LanguageSelectionTitle + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.UserInformationTitle,
                    Description = LanguageResource.UserInformationDescription,
                    Icon = MaterialOutlinedIcons.PersonSearch,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.UserInformationTitle, LanguageResource.UserInformationDescription, LanguageResource.Deregister, LanguageResource.UserRegistrationMarketingConsent, LanguageResource.UserRegistrationTechnicalConsent ],
                    OnTappedCommand = UserInformationTappedCommand,
                    AutomationID = (LanguageResource.UserInformationTitle + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.BackupManagementTitle,
                    Description = LanguageResource.BackupManagementDescription,
                    Icon = MaterialOutlinedIcons.CloudOff,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.BackupManagementTitle, LanguageResource.BackupManagementDescription ],
                    OnTappedCommand = BackupManagementTappedCommand,
                    AutomationID = (LanguageResource.BackupManagementTitle + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.TextToSpeechTitle,
                    Description = LanguageResource.TextToSpeechDescription,
                    Icon = MaterialOutlinedIcons.Radio,
                    IsNewSetting = false,
                    SearchTags = [ LanguageResource.TextToSpeechTitle, LanguageResource.TextToSpeechDescription, LanguageResource.PushNotifications ],
                    OnTappedCommand = TextToSpeechCommand,
                    AutomationID = (LanguageResource.TextToSpeechTitle + "Frm").Replace(" ", "")
                },

                new SettingsMenuItemModel()
                {
                    Title = LanguageResource.DeveloperOptions,
                    Description = LanguageResource.ServerSelection,
                    Icon = MaterialOutlinedIcons.Topic,
                    SearchTags = [ ],
                    IsVisible = developerModeActive,
                    OnTappedCommand = DeveloperOptionsTappedCommand,
                },
            ];

            return menuItems;
        }

        string GetDoubleTapActions()
        {
            try
            {
                var actionTypes = new List<string>();

                if (_settings?.AppRequiresDoubleTapActivations == true)
                {
                    actionTypes.Add(LanguageResource.InApp);
                }

                if (_settings?.WidgetRequiresDoubleTapActivations == true)
                {
                    actionTypes.Add(LanguageResource.Widget);
                }

                if (_settings?.CarAppRequiresDoubleTapActivations == true)
                {
                    if (PlatformHardware.IsIos())
                    {
                        actionTypes.Add(LanguageResource.AppleCarPlay);
                    }

                    else
                    {
                        actionTypes.Add(LanguageResource.AndroidAuto);
                    }
                }

                return string.Join(", ", actionTypes);
            }

            catch (Exception ex)
            {
                _loggerService.LogException(ex.Message, ex);
                throw;
            }
        }
    }
}
