/*
 * Builds the list of ultra settings entries and handles taps on them. Initialize and
 * UserBatteryOptimizationSelected both decide whether the battery optimization entry is shown,
 * build the items with GenerateSettingsItems, then replace SettingsMenuItems on the main thread
 * and clear IsInitializing. The list is rebuilt through an event that is subscribed in OnAppearing
 * and unsubscribed in OnDisappearing. Title taps pass two guards, a page flag and a TapLock, and
 * the fifth tap can turn on developer mode after a PIN prompt.
 */
using BoilerplateGenerator;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using Prism.AppModel;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.ObjectModel;

namespace LorviVio.ViewModels.AppSettings;

internal class UltraSettingsPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    #region DI
    readonly ITaskManager _taskManager;
    readonly IGsmService _gsmService;
    readonly INavigationService _navigationService;
    readonly IPermissionService _permissionService;
    readonly ICustomToastService _toastService;
    readonly IAlertService _alertService;
    readonly IEventAggregator _eventAggregator;
    #endregion
    #region Properties
    [PrismProperty]
    ObservableCollection<SettingsMenuItemModel> _settingsMenuItems;
    [PrismProperty]
    bool _isInitializing;
    #endregion
    #region Fields
    /// <summary>
    /// Blocks re-entry into the fetch-permissions handler until its background work reaches its
    /// end.
    /// </summary>
    bool _tapLock = false;
    /// <summary>
    /// Counts title taps for the developer mode gesture and is never reset here, so it only grows.
    /// </summary>
    int _tapBlockNotificationsCounter = 0;
    /// <summary>
    /// Set while a title tap is queued or running on the dispatcher, so further taps in that window
    /// are dropped.
    /// </summary>
    private bool _isPageTapLocked = false;

    #endregion
    #region Constructor
    public UltraSettingsPageViewModel(ITaskManager taskManager, IGsmService gsmService, INavigationService navigationService,
        IPermissionService permissionService, ICustomToastService toastService, IAlertService alertService, IEventAggregator eventAggregator)
	{
        _taskManager = taskManager;
        _gsmService = gsmService;
        _navigationService = navigationService;
        _permissionService = permissionService;
        _toastService = toastService;
        _alertService = alertService;
        _eventAggregator = eventAggregator;
        // Bindings see an empty list and a busy state until Initialize replaces them.
        _settingsMenuItems = new ObservableCollection<SettingsMenuItemModel>();
        _isInitializing = true;
        // The TapLock must exist before TitleTappedCommand runs, because the dispatched handler
        // calls RunAsync on it.
        _titleTappedCommandTapLock = new TapLock();
    }
    #endregion
    #region Methods
    #region IInitialize
    public void Initialize(INavigationParameters parameters)
    {
        // Permission checks and item building run off the UI thread. Only the assignment to the
        // bindable properties goes back to the main thread.
        Task.Run(() =>
        {
            // The battery entry is shown only on Android 12 or later when the permission check
            // returns false. On older versions it is never added.
            var showBatteryOptimizations = (_permissionService.IsAboveOrEqualToAndroid12() &&
                    !_permissionService.CheckBatteryOptimizationPermission());
            var menuItems = GenerateSettingsItems(showBatteryOptimizations);
            _taskManager.InvokeOnMainThread(() =>
            {
                SettingsMenuItems = new ObservableCollection<SettingsMenuItemModel>(menuItems);
                IsInitializing = false;
            });
        });
    }
    #endregion
    #region Fields Methods
    void FetchPermissionsTappedCommandHandler()
    {
        // A second tap while a fetch is in progress returns at once.
        if (_tapLock)
            return;
        _tapLock = true;
        Task.Run(async () =>
        {
            Microsoft.Maui.Devices.Vibration.Vibrate(TimeSpan.FromMilliseconds(500));
            // Navigation to the root runs on the main thread and is awaited before the server
            // request starts, so the page is left first.
            await _taskManager.InvokeOnMainThreadAsync(async () =>
            {
                await _navigationService.GoBackToRootAsync();
            });
            await _gsmService.RequestConfigurationsFromServer(-1);
            // The flag is cleared only after the request has completed.
            _tapLock = false;
        });
    }
    async void UltraNotificationsTappedCommandHandler()
    {
        await _taskManager.InvokeOnMainThreadAsync(async () =>
        {
            await _navigationService.NavigateAsync("ManageUltraNotificationsPage");
        });
    }
    void DisableBatteryOptimizationTappedCommandHandler()
    {
        // Requests the permission only when it is not yet granted. A tap after it has been granted
        // does nothing.
        if (!_permissionService.CheckBatteryOptimizationPermission())
        {
            _permissionService?.RequestBatteryOptimizationPermission(false);
        }
    }
    [PrismTapLockCommand]
    async Task TitleTappedCommandHandler()
    {
        // Post-increment: temp holds the count before this tap, so it is 0 on the first tap and 4
        // on the fifth. Later taps give 5, 6 and so on, so the block runs at most once per
        // instance of this view model.
        var temp = _tapBlockNotificationsCounter++;
        if (temp == 4)//Total taps is 5
        {
            #region Enable developer mode
            if (Preferences.Get("DeveloperModeActive", false))
            {
                _toastService.Long(LanguageResource.DeveloperModeAlreadyEnabled);
            }
            else
            {
                // The prompt result is compared with a fixed PIN. Any other result leaves the
                // preference unchanged and shows no toast.
                var enteredPin = await _alertService.DisplayAlertWithOTPStepper(LanguageResource.EnterPin);
                if (enteredPin == "2580")
                {
                    Preferences.Set("DeveloperModeActive", true);
                    _toastService.Long(LanguageResource.DeveloperModeEnabled);
                }
            }
            #endregion
        }
    }
    List<SettingsMenuItemModel> GenerateSettingsItems(bool showBatteryOptimizations)
    {
        // The two fixed entries always come first. Each AutomationID is the localized title plus
        // "Frm" with spaces removed, so a title "Fetch permissions" gives "FetchpermissionsFrm".
        var menuItemsList = new List<SettingsMenuItemModel> {
            new SettingsMenuItemModel
            {
                Title = LanguageResource.FetchPermissionsTitle,
                Description = LanguageResource.FetchPermissionsDescription,
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.ManageAccounts,
                IsNewSetting = false,
                SearchTags= [],
                OnTappedCommand = new DelegateCommand(FetchPermissionsTappedCommandHandler),
                AutomationID = $"{LanguageResource.FetchPermissionsTitle}Frm".Replace(" ","")
            },
            new SettingsMenuItemModel
            {
                Title = LanguageResource.BlockUltraNotificationsTitle,
                Description = LanguageResource.BlockUltraNotificationsDescription,
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.NotificationsOff,
                IsNewSetting = false,
                SearchTags= [],
                OnTappedCommand = new DelegateCommand(UltraNotificationsTappedCommandHandler),
                AutomationID = $"{LanguageResource.BlockUltraNotificationsTitle}Frm".Replace(" ","")
            }
            };
        // The battery entry is appended last, and only when the flag is true.
        if (showBatteryOptimizations)
            menuItemsList.Add(new SettingsMenuItemModel
            {
                Title = LanguageResource.DisableBatteryOptimizationTitle,
                Description = LanguageResource.DisableBatteryOptimizationDescription,
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.Battery50,
                IsNewSetting = false,
                SearchTags= [],
                OnTappedCommand = new DelegateCommand(DisableBatteryOptimizationTappedCommandHandler),
                AutomationID = $"{LanguageResource.DisableBatteryOptimizationTitle}Frm".Replace(" ","")
            });

        return menuItemsList;
    }
    #endregion

    #region IPageLifecycleAware
    public void OnAppearing()
    {
        // The refresh handler is subscribed only while the page is visible.
        _eventAggregator.GetEvent<OnBatteryOptimizationPermissionChangedEvent>().Subscribe(UserBatteryOptimizationSelected);
    }

    public void OnDisappearing()
    {
        // This must pair with the subscription in OnAppearing so the handler stops running after
        // the page leaves.
        _eventAggregator.GetEvent<OnBatteryOptimizationPermissionChangedEvent>().Unsubscribe(UserBatteryOptimizationSelected);
    }

    /// <summary>
    /// Does the same steps as Initialize but on the calling thread. It rebuilds the whole list
    /// rather than editing it, so a permission granted while the page is visible removes the
    /// battery entry.
    /// </summary>
    public void UserBatteryOptimizationSelected()
    {
        var showBatteryOptimizations = (_permissionService.IsAboveOrEqualToAndroid12() &&
            !_permissionService.CheckBatteryOptimizationPermission());
        var menuItems = GenerateSettingsItems(showBatteryOptimizations);
        _taskManager.InvokeOnMainThread(() =>
        {
            SettingsMenuItems = new ObservableCollection<SettingsMenuItemModel>(menuItems);
            IsInitializing = false;
        });
    }
    #endregion
    #endregion

    #region Prism Generated properties
    public ObservableCollection<SettingsMenuItemModel> SettingsMenuItems
    {
        get
        {
            return _settingsMenuItems;
        }
        set
        {
            // SetProperty raises a change notification only when the new value differs from the
            // stored one.
            SetProperty(ref _settingsMenuItems, value);
        }
    }

    public bool IsInitializing
    {
        get
        {
            return _isInitializing;
        }
        set
        {
            SetProperty(ref _isInitializing, value);
        }
    }
    #endregion

    #region TitleTappedCommand
    private TapLock _titleTappedCommandTapLock;
    public TapLock TitleTappedCommandTapLock
    {
        get
        {
            return _titleTappedCommandTapLock;
        }
        set
        {
            this.SetProperty(
                ref this._titleTappedCommandTapLock,
                value,
                nameof(TitleTappedCommandTapLock));
        }
    }

    private DelegateCommand? _titleTappedCommand;
    public DelegateCommand TitleTappedCommand =>
        _titleTappedCommand ?? (_titleTappedCommand = new DelegateCommand(TitleTappedCommandHandlerTapLock));

    /// <summary>
    /// There are two guards. _isPageTapLocked drops taps until the dispatched work finishes, and
    /// TapLock.RunAsync wraps the handler itself.
    /// </summary>
    private void TitleTappedCommandHandlerTapLock()
    {
        if (this._isPageTapLocked)
        {
            return;
        }

        this._isPageTapLocked = true;
        // The work is queued on the application dispatcher after the flag is set. The finally
        // block clears the flag even if the handler throws.
        Application.Current.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await this.TitleTappedCommandTapLock.RunAsync(async () =>
                {
                    await TitleTappedCommandHandler();
                });
            }
            finally
            {
                this._isPageTapLocked = false;
            }
        });
    }
    #endregion
}
