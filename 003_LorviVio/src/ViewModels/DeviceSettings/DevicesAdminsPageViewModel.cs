/*
 * Backs a page that lists a device's admins: Initialize reads the navigation parameter, keeps its
 * Device as the operator model and fetches the admins from the file transfer service. One command
 * lets the user retry the fetch and another toggles the admin info panel. The fetch drives bound
 * flags such as Loading, ShowGetAdminButton and AdminsLoaded, and the _gettingAdmins flag drops a
 * fetch started while one is running. Both commands share one page-wide tap lock, so a tap on
 * either is ignored while the other's handler is still being dispatched.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BoilerplateGenerator;
using Microsoft.Maui.Controls;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.DeviceSettings;

internal partial class DevicesAdminsPageViewModel : BindableBase, IInitialize
{
    #region Services

    private readonly ITaskManager _taskManager;

    private readonly ILoggerService _loggerService;

    private readonly IFileTransferService _fileTransferService;

    #endregion

    #region Properties

    /// <summary>
    /// Starts true from the constructor and is cleared once Initialize has finished its main-thread
    /// work, whether or not the navigation parameter was passed.
    /// </summary>
    [PrismProperty] private bool _isInitializing;

    [PrismProperty] private bool _showGetAdminButton;

    [PrismProperty] private bool _loading;

    [PrismProperty] private string _loadingMessage;

    [PrismProperty] private ObservableCollection<AdminModel> _deviceAdmins;

    [PrismProperty] private bool _adminsLoaded;

    [PrismProperty] private bool _deviceFound;

    [PrismProperty] private bool _showLastSeen;

    [PrismProperty] private bool _isAdminInfoActive;

    /// <summary>
    /// Guard for GetDeviceAdmins: set for the length of one fetch and cleared on both the success
    /// and failure paths, so a second call in that time returns at once.
    /// </summary>
    private bool _gettingAdmins;

    /// <summary>
    /// Passed to the file transfer service as the target of the admin fetch; replaced only when the
    /// navigation parameter carries a non-null Device.
    /// </summary>
    private OperatorModel _operatorModel;

    #endregion

    #region Commands Lock

    /// <summary>
    /// Shared by both command wrappers below, so at most one of the two commands is being
    /// dispatched at a time; released in a finally block.
    /// </summary>
    private bool _isPageTapLocked;

    #endregion

    #region Commands

    #region GetDeviceAdminsCommand

    private TapLock _getDeviceAdminsCommandTapLock = new();

    public TapLock GetDeviceAdminsCommandTapLock
    {
        get => _getDeviceAdminsCommandTapLock;
        set => SetProperty(ref _getDeviceAdminsCommandTapLock, value);
    }

    private DelegateCommand _getDeviceAdminsCommand;

    public DelegateCommand GetDeviceAdminsCommand =>
        _getDeviceAdminsCommand ?? (_getDeviceAdminsCommand = new DelegateCommand(GetDeviceAdminsCommandHandlerTapLock));

    private void GetDeviceAdminsCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
        {
            return;
        }
        _isPageTapLocked = true;

        // The handler runs on the UI dispatcher through the command's TapLock; the finally clears
        // the page lock even if the handler throws.
        Application.Current.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await GetDeviceAdminsCommandTapLock.RunAsync(async () => GetDeviceAdminsCommandHandler());
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }

    [PrismTapLockCommand]
    private async void GetDeviceAdminsCommandHandler()
    {
        // Errors are logged rather than rethrown, since this handler is async void and nothing
        // awaits it.
        try
        {
            await GetDeviceAdmins();
        }
        catch (Exception ex)
        {
            _loggerService.LogException(ex.Message, ex);
        }
    }

    #endregion

    #region AdminInfoTappedCommandHandler

    private TapLock _adminInfoTappedCommandTapLock = new();

    public TapLock AdminInfoTappedCommandTapLock
    {
        get => _adminInfoTappedCommandTapLock;
        set => SetProperty(ref _adminInfoTappedCommandTapLock, value);
    }

    private DelegateCommand _adminInfoTappedCommand;

    public DelegateCommand AdminInfoTappedCommand =>
        _adminInfoTappedCommand ?? (_adminInfoTappedCommand = new DelegateCommand(AdminInfoTappedCommandHandlerTapLock));

    private void AdminInfoTappedCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
        {
            return;
        }
        _isPageTapLocked = true;

        Application.Current.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await AdminInfoTappedCommandTapLock.RunAsync(async () => AdminInfoTappedCommandHandler());
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }

    [PrismTapLockCommand]
    public void AdminInfoTappedCommandHandler() => IsAdminInfoActive = !IsAdminInfoActive;

    #endregion

    #endregion

    public DevicesAdminsPageViewModel(
        ITaskManager taskManager,
        ILoggerService loggerService,
        IFileTransferService fileTransferService)
    {
        _taskManager = taskManager;
        _loggerService = loggerService;
        _fileTransferService = fileTransferService;

        // Set on the backing fields directly, so no change notification is raised before a view
        // binds; the empty list and default operator keep bindings and the fetch from seeing null.
        _isInitializing = true;
        _deviceAdmins = [];
        _operatorModel = new OperatorModel();
    }

    public void Initialize(INavigationParameters parameters)
    {
        // Task.Run moves the call off the caller, then the work is marshalled back to the main
        // thread, so Initialize returns before the admins are fetched.
        Task.Run(() => _taskManager.InvokeOnMainThreadAsync(async () =>
        {
            if (parameters.ContainsKey("ViewDevicePageNavigationModel"))
            {
                //get Intent data
                ViewAdminsPageNavigationModel intentDataModel = parameters.GetValue<ViewAdminsPageNavigationModel>("ViewDevicePageNavigationModel");

                // A missing Device keeps the default operator model from the constructor, and the
                // fetch still runs.
                if (intentDataModel.Device is not null)
                {
                    _operatorModel = intentDataModel.Device;
                }

                await GetDeviceAdmins();
            }

            IsInitializing = false;
        }));
    }

    private async Task GetDeviceAdmins()
    {
        try
        {
            if (_gettingAdmins)
            {
                return;
            }

            _gettingAdmins = true;

            // Hides the retry button and shows the loading state before the service call; both are
            // restored on every exit path below.
            ShowGetAdminButton = false;

            Loading = true;

            LoadingMessage = LanguageResource.AdminsRetrieve;

            var deviceAdmins = await _fileTransferService.GetAdmins(_operatorModel);

            // An empty result keeps the previous list and shows the retry button instead; a null
            // result throws here and is logged by the catch, which shows the retry button.
            if (deviceAdmins.Count > 0)
            {
                // The new collection replaces the old one on the main thread, so the view rebinds
                // to the whole list at once.
                _taskManager.InvokeOnMainThread(() =>
                {
                    DeviceAdmins = new ObservableCollection<AdminModel>(deviceAdmins);
                    AdminsLoaded = true;
                });
            }
            else
            {
                ShowGetAdminButton = true;
            }

            Loading = false;

            _gettingAdmins = false;
        }
        catch (Exception ex)
        {
            // Any failure ends with the retry button shown and the guard cleared, so the user can
            // try again.
            _loggerService.LogException(ex.Message, ex);

            ShowGetAdminButton = true;

            Loading = false;

            _gettingAdmins = false;
        }
    }
}
