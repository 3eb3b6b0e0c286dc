/*
 * Lets the user block notifications from GSM devices, either through one setting or device by
 * device. Initialize first refreshes the devices' mute status through the GSM service, then loads
 * the settings. On the main thread it fills the bound properties and the GSM operator list. It
 * also records the starting value of the setting. Toggling the setting changes only the in-memory
 * model. On leaving the page, the settings are saved; if the value changed, the GSM service is
 * asked to apply it, and on failure the value is rolled back, saved again and a toast is shown. A
 * device tap sends its request immediately and stores the operator only on success.
 */
using System.Collections.ObjectModel;
using BoilerplateGenerator;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using Prism.Commands;

namespace LorviVio.ViewModels.AppSettings;

internal partial class ManageUltraNotificationsPageViewModel : BindableBase, IInitialize, INavigationAware, INavigatedAware
{
    readonly IDatabaseService _databaseService;
    readonly IGsmService _gsmService;
    readonly ITaskManager _taskManager;
    readonly ICustomToastService _toastService;

    [PrismProperty]
    bool _isBlockAllUltraNotificationsEnabled;

    [PrismProperty]
    bool _isInitializing;

    [PrismProperty]
    ObservableCollection<OperatorModel> _gsmDevices;

    SettingsModel? _settingsModel;
    /// <summary>
    /// The value at load time, compared on leaving to decide whether a request must be sent.
    /// </summary>
    bool _initialBlockAllNotifications;

    #region Tap Lock Properties

    bool _isPageTapLocked;
    TapLock _toggleBlockAllUltraNotificationsCommandTapLock;
    DelegateCommand _toggleBlockAllUltraNotificationsCommand;

    TapLock _deviceTappedCommandTapLock;
    DelegateCommand<OperatorModel> _deviceTappedCommand;
    #endregion

    #region -- Public Properties --

    public ManageUltraNotificationsPageViewModel(IDatabaseService databaseService, IGsmService gsmService, ITaskManager taskManager, ICustomToastService toastService)
    {
        _databaseService = databaseService;
        _gsmService = gsmService;
        _taskManager = taskManager;
        _toastService = toastService;

        _isInitializing = true;
        _toggleBlockAllUltraNotificationsCommandTapLock = new();
        _deviceTappedCommandTapLock = new();
    }

    [PrismTapLockCommand]
    public void ToggleBlockAllUltraNotificationsCommandHandler()
    {
        IsBlockAllUltraNotificationsEnabled = !IsBlockAllUltraNotificationsEnabled;
        // Only the in-memory model changes here; OnNavigatedFrom persists it.
        _settingsModel.BlockAllNotifications = IsBlockAllUltraNotificationsEnabled;
    }

    [PrismTapLockCommand]
    public async Task DeviceTappedCommandHandler(OperatorModel tappedItem)
    {
        // Requests the opposite of the current state, e.g. a device with BlockNotifications false
        // is sent true.
        bool result = await _gsmService.MuteNotifications(!tappedItem.BlockNotifications, tappedItem.DeviceId);

        if (result)
        {
            // The flag flips and the database is updated only after the service reports success,
            // so the stored state follows the device.
            tappedItem.BlockNotifications = !tappedItem.BlockNotifications;
            await _databaseService.UpdateOperatorAsync(tappedItem);
        }
        else
            _toastService.Long(LanguageResource.CommunicationFailed);
    }
    #endregion

    #region -- Override Methods --

    public void Initialize(INavigationParameters parameters)
    {
        Task.Run(async () =>
        {
            // Get All Devices Mute Status From Api
            await _gsmService.GetAndUpdateDeviceMuteStatus();

            _settingsModel = await _databaseService.GetSettingsAsync();

            _taskManager.InvokeOnMainThread(async () =>
            {
                IsBlockAllUltraNotificationsEnabled = _settingsModel.BlockAllNotifications;
                IsInitializing = false;

                // Only operators whose ProductType is GSM are shown.
                List<OperatorModel> operators = await _databaseService.GetOperatorsAsync();                
                GsmDevices = new ObservableCollection<OperatorModel>(operators.Where(x => x.ProductType == ProductsEnum.GSM));
            });

            // Set on the background thread, which may run before or after the main-thread callback
            // above.
            _initialBlockAllNotifications = _settingsModel.BlockAllNotifications;
        });
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
        Task.Run(async () =>
        {
            // Nothing was loaded, so there is nothing to save or send.
            if (_settingsModel is null)
                return;
            
            await _databaseService.UpdateSettingsAsync(_settingsModel);

            if (_settingsModel.BlockAllNotifications != _initialBlockAllNotifications)
            {
                // Sent with device id -1, and only when the setting differs from its value at load
                // time.
                bool result = await _gsmService.MuteNotifications(_settingsModel.BlockAllNotifications, -1);

                if (!result)
                {
                    _toastService.Long(LanguageResource.CommunicationFailed);

                    // Rolls back to the starting value and saves again, so the stored setting does
                    // not claim a change the service rejected.
                    _settingsModel.BlockAllNotifications = _initialBlockAllNotifications;
                    await _databaseService.UpdateSettingsAsync(_settingsModel);
                }
            }
        });
    }

    public void OnNavigatedTo(INavigationParameters parameters)
    { }
    #endregion
}
