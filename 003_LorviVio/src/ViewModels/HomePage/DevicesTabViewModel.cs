/*
 * Backs a devices tab. It reads the stored operator list from the database on a background task
 * and publishes it on the main thread as a full list and a bound filtered list. Users can filter
 * that list by description, search by name or description, sort it, and open the add-device or
 * device-detail pages. Every command goes through a wrapper that checks one page-wide flag,
 * dispatches the work to the UI dispatcher and runs the handler inside that command's own TapLock,
 * so taps arriving while a wrapper's work is pending are dropped. Navigating to the tab loads the
 * devices and subscribes to device-update, discovery and root-change events, and a root change
 * removes all three subscriptions.
 */
using System.Collections.ObjectModel;
using LorviVio.Utilities.Extensions;

namespace LorviVio.ViewModels.HomePage;

/// <summary>
/// KeepAlive=false tells the Prism region not to keep this view alive once it is deactivated, so
/// returning to the tab can create a fresh instance.
/// </summary>
[Prism.Navigation.Regions.RegionMemberLifetimeAttribute(KeepAlive=false)]
class DevicesTabViewModel : Prism.Mvvm.BindableBase, Prism.Navigation.Regions.IRegionAware
{
    /// <summary>
    /// Injected services, assigned once in the constructor and never replaced.
    /// </summary>
    Interfaces.ITaskManager _taskManager;
    Prism.Navigation.INavigationService _navigationService;
    Database.IDatabaseService _database;
    Prism.Events.IEventAggregator _eventAggregator;
    Interfaces.IAlertService _alertService;
    Interfaces.IBluetoothConnectionService _bluetoothConnectionService;

    /// <summary>
    /// The collections start empty rather than null, so bindings and the search and filter queries
    /// have something to work on before LoadAllDevices fills them in. Each command gets its own
    /// TapLock instance.
    /// </summary>
    public DevicesTabViewModel(Interfaces.ITaskManager taskManager, Prism.Navigation.INavigationService navigationService, Database.IDatabaseService database, Prism.Events.IEventAggregator eventAggregator, Interfaces.IAlertService alertService, Interfaces.IBluetoothConnectionService bluetoothConnectionService)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _database = database;
        _eventAggregator = eventAggregator;
        _alertService = alertService;
        _bluetoothConnectionService = bluetoothConnectionService;
        _isInitializing=true;
        _filteredHomeDevices=new System.Collections.ObjectModel.ObservableCollection<Models.OperatorModel>();
        _searchText="";
        _distinctDevices=new System.Collections.ObjectModel.ObservableCollection<Models.OperatorModel>();
        _selectedFilteredDevice="";
        _homeDevices=new System.Collections.ObjectModel.ObservableCollection<Models.OperatorModel>();
        _filteringDeviceType="";
        _gWebLinkTappedCommandTapLock = new Models.TapLock();
        _showMeHowCommandTapLock = new Models.TapLock();
        _filterDevicesCommandTapLock = new Models.TapLock();
        _clearDevicesFilterCommandTapLock = new Models.TapLock();
        _searchTextChangedCommandTapLock = new Models.TapLock();
        _devicesFilterTappedCommandTapLock = new Models.TapLock();
        _addSmartDeviceCommandTapLock = new Models.TapLock();
        _sortDevicesCommandTapLock = new Models.TapLock();
        _searchDeviceCommandTapLock = new Models.TapLock();
        _deviceTappedCommandTapLock = new Models.TapLock();
    }

    [BoilerplateGenerator.PrismTapLockCommand]
    async void GWebLinkTappedCommandHandler()
    {
		// The portal is chosen from the registered user's country. No registered user, or any
		// country other than AU or NZ, gets the same portal as the else branch.
		Models.RegisteredUserModel? user = await _database.GetRegisteredUserAsync();
		if (user == null)
		{
			await Browser.Default.OpenAsync("https://portal-za.example:4445/", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
			return;
		}

		Enums.CountryCode countryCode = user.CountryCode;
		if (countryCode == Enums.CountryCode.AU || countryCode == Enums.CountryCode.NZ)
		{
            await Browser.Default.OpenAsync("https://portal-au.example:4444/", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }
		else
		{
            await Browser.Default.OpenAsync("https://portal-za.example:4445/", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }
    }

    [BoilerplateGenerator.PrismTapLockCommand]
    async void ShowMeHowCommandHandler()
	{
        // The video opens only when the device reports full Internet access. Any other state, such
        // as constrained or local-only access, shows the alert instead.
        if (Connectivity.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet)
        {
            await Browser.Default.OpenAsync("https://www.youtube.com/watch?v=y_n2cqsa0aM", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }
        else
        {
			await _alertService.DisplayAlert(Resources.LanguageResources.LanguageResource.InternetAccessRequired, Resources.LanguageResources.LanguageResource.EnsureInternetConnected, Resources.LanguageResources.LanguageResource.Ok);
		}
	}

	/// <summary>
	/// The description picked in the filter panel. An empty or whitespace value means no
	/// description filter.
	/// </summary>
	string _filteringDeviceType;
    [BoilerplateGenerator.PrismTapLockCommand]
    void FilterDevicesCommandHandler(Models.OperatorModel tappedModel)
    {
		// The tapped model comes from DistinctDevices, which holds one entry per description, so
		// only its Description matters here.
		_filteringDeviceType = tappedModel.Description;
		CompareSelectedDeviceType();
		ShowClearFilterButtonDevices = true;
		DevicesFilterVisible = false;
	}

	/// <summary>
	/// Rebuilds FilteredHomeDevices from the full list. With no filter it makes a copy of every
	/// device; otherwise it keeps exact, case-sensitive Description matches. Example: descriptions
	/// A, B, A with filter "A" gives the first and third devices.
	/// </summary>
	void CompareSelectedDeviceType()
    {
        if (string.IsNullOrWhiteSpace(_filteringDeviceType))
        {
            FilteredHomeDevices = new ObservableCollection<Models.OperatorModel>(_homeDevices);
            return;
        }

        FilteredHomeDevices = _homeDevices.Where(x => x.Description == _filteringDeviceType).ToObservableCollectionFast();
    }

    [BoilerplateGenerator.PrismTapLockCommand]
    public void ClearDevicesFilterCommandHandler()
    {
		// The list is emptied at once. LoadAllDevices fills it again later on the main thread once
		// the database read finishes, so the view shows nothing in between.
		ShowClearFilterButtonDevices = false;
        FilteredHomeDevices = new ObservableCollection<Models.OperatorModel>();
        LoadAllDevices();
        DevicesFilterVisible = false;
    }

    [BoilerplateGenerator.PrismTapLockCommand]
    public void SearchTextChangedCommandHandler()
    {
		// Case-insensitive substring match on Name or GetDescription(), ordered by ProductType. An
		// empty SearchText matches every device, because Contains("") is true. Example: "gate"
		// matches a device named "Front Gate".
		FilteredHomeDevices = new ObservableCollection<Models.OperatorModel>(_homeDevices.Where(x => x.Name.ToLower().Contains(_searchText.ToLower()) || x.GetDescription().ToLower().Contains(_searchText.ToLower())).OrderBy(x => x.ProductType));
    }

    [BoilerplateGenerator.PrismTapLockCommand]
    public void DevicesFilterTappedCommandHandler()
    {
		// Opens the filter panel if it is closed and closes it if it is open.
		// FilterDevicesCommandHandler and ClearDevicesFilterCommandHandler also close it.
		DevicesFilterVisible = !DevicesFilterVisible;
	}

    /// <summary>
    /// Backing fields for the bindable properties below. The setters go through SetProperty, which
    /// raises PropertyChanged only when the new value differs.
    /// </summary>
    [BoilerplateGenerator.PrismProperty] bool _isInitializing;
    [BoilerplateGenerator.PrismProperty] System.Collections.ObjectModel.ObservableCollection<Models.OperatorModel> _filteredHomeDevices;
    [BoilerplateGenerator.PrismProperty] string _searchText;
    [BoilerplateGenerator.PrismProperty] bool _devicesFilterVisible;
    [BoilerplateGenerator.PrismProperty] System.Collections.ObjectModel.ObservableCollection<Models.OperatorModel> _distinctDevices;
    [BoilerplateGenerator.PrismProperty] string _selectedFilteredDevice;
    [BoilerplateGenerator.PrismProperty] bool _showClearFilterButtonDevices;
    [BoilerplateGenerator.PrismProperty] bool _isSearchActive;
    [BoilerplateGenerator.PrismProperty] bool _devicesVisible;

    /// <summary>
    /// One flag shared by every command wrapper. While any wrapper's dispatched work is pending,
    /// every other command tap is ignored.
    /// </summary>
    bool _isPageTapLocked;
    /// <summary>
    /// Per-command locks. Each wrapper awaits RunAsync on its own lock around the handler call.
    /// </summary>
    Models.TapLock _gWebLinkTappedCommandTapLock;
    Models.TapLock _showMeHowCommandTapLock;
    Models.TapLock _filterDevicesCommandTapLock;
    Models.TapLock _clearDevicesFilterCommandTapLock;
    Models.TapLock _searchTextChangedCommandTapLock;
    Models.TapLock _devicesFilterTappedCommandTapLock;
    Models.TapLock _addSmartDeviceCommandTapLock;
    Models.TapLock _sortDevicesCommandTapLock;
    Models.TapLock _searchDeviceCommandTapLock;
    Models.TapLock _deviceTappedCommandTapLock;

    public bool IsInitializing
    {
        get => _isInitializing;
        set => SetProperty(ref _isInitializing, value);
    }
    public System.Collections.ObjectModel.ObservableCollection<Models.OperatorModel> FilteredHomeDevices
    {
        get => _filteredHomeDevices;
        set => SetProperty(ref _filteredHomeDevices, value);
    }
    public string SearchText
    {
        get => _searchText;
        set => SetProperty(ref _searchText, value);
    }
    public bool DevicesFilterVisible
    {
        get => _devicesFilterVisible;
        set => SetProperty(ref _devicesFilterVisible, value);
    }
    public System.Collections.ObjectModel.ObservableCollection<Models.OperatorModel> DistinctDevices
    {
        get => _distinctDevices;
        set => SetProperty(ref _distinctDevices, value);
    }
    public string SelectedFilteredDevice
    {
        get => _selectedFilteredDevice;
        set => SetProperty(ref _selectedFilteredDevice, value);
    }
    public bool ShowClearFilterButtonDevices
    {
        get => _showClearFilterButtonDevices;
        set => SetProperty(ref _showClearFilterButtonDevices, value);
    }
    public bool IsSearchActive
    {
        get => _isSearchActive;
        set => SetProperty(ref _isSearchActive, value);
    }
    public bool DevicesVisible
    {
        get => _devicesVisible;
        set => SetProperty(ref _devicesVisible, value);
    }

    public Models.TapLock GWebLinkTappedCommandTapLock
    {
        get => _gWebLinkTappedCommandTapLock;
        set => SetProperty(ref _gWebLinkTappedCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand? _gWebLinkTappedCommand;
    /// <summary>
    /// Created on first access and cached, so the view always binds to the same command instance.
    /// </summary>
    public Prism.Commands.DelegateCommand GWebLinkTappedCommand =>
        _gWebLinkTappedCommand ??= new Prism.Commands.DelegateCommand(GWebLinkTappedCommandHandlerTapLock);

    /// <summary>
    /// Checks the page flag, sets it before dispatching so a second tap in the same frame is
    /// rejected, and clears it in finally so a throwing handler cannot leave the page locked.
    /// </summary>
    void GWebLinkTappedCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        // The handler always runs on the UI dispatcher, because it touches bound properties and
        // opens the browser.
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await GWebLinkTappedCommandTapLock.RunAsync(async () =>
                    {
                        // This handler returns void, so the lambda finishes when the handler
                        // reaches its first await. The database read and the browser launch can
                        // still be running after the page flag is cleared.
                        GWebLinkTappedCommandHandler();
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }
    public Models.TapLock ShowMeHowCommandTapLock
    {
        get => _showMeHowCommandTapLock;
        set => SetProperty(ref _showMeHowCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand? _showMeHowCommand;
    public Prism.Commands.DelegateCommand ShowMeHowCommand =>
        _showMeHowCommand ??= new Prism.Commands.DelegateCommand(ShowMeHowCommandHandlerTapLock);

    void ShowMeHowCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await ShowMeHowCommandTapLock.RunAsync(async () =>
                    {
                        ShowMeHowCommandHandler();
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }
    public Models.TapLock FilterDevicesCommandTapLock
    {
        get => _filterDevicesCommandTapLock;
        set => SetProperty(ref _filterDevicesCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand<Models.OperatorModel>? _filterDevicesCommand;
    public Prism.Commands.DelegateCommand<Models.OperatorModel> FilterDevicesCommand =>
        _filterDevicesCommand ??= new Prism.Commands.DelegateCommand<Models.OperatorModel>(FilterDevicesCommandHandlerTapLock);

    /// <summary>
    /// The tapped model is captured by the dispatched closure and passed through unchanged.
    /// </summary>
    void FilterDevicesCommandHandlerTapLock(Models.OperatorModel tappedModel)
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await FilterDevicesCommandTapLock.RunAsync(async () =>
                    {
                        FilterDevicesCommandHandler(tappedModel);
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }
    public Models.TapLock ClearDevicesFilterCommandTapLock
    {
        get => _clearDevicesFilterCommandTapLock;
        set => SetProperty(ref _clearDevicesFilterCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand? _clearDevicesFilterCommand;
    public Prism.Commands.DelegateCommand ClearDevicesFilterCommand =>
        _clearDevicesFilterCommand ??= new Prism.Commands.DelegateCommand(ClearDevicesFilterCommandHandlerTapLock);

    void ClearDevicesFilterCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await ClearDevicesFilterCommandTapLock.RunAsync(async () =>
                    {
                        ClearDevicesFilterCommandHandler();
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }
    public Models.TapLock SearchTextChangedCommandTapLock
    {
        get => _searchTextChangedCommandTapLock;
        set => SetProperty(ref _searchTextChangedCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand? _searchTextChangedCommand;
    public Prism.Commands.DelegateCommand SearchTextChangedCommand =>
        _searchTextChangedCommand ??= new Prism.Commands.DelegateCommand(SearchTextChangedCommandHandlerTapLock);

    void SearchTextChangedCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await SearchTextChangedCommandTapLock.RunAsync(async () =>
                    {
                        SearchTextChangedCommandHandler();
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }
    public Models.TapLock DevicesFilterTappedCommandTapLock
    {
        get => _devicesFilterTappedCommandTapLock;
        set => SetProperty(ref _devicesFilterTappedCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand? _devicesFilterTappedCommand;
    public Prism.Commands.DelegateCommand DevicesFilterTappedCommand =>
        _devicesFilterTappedCommand ??= new Prism.Commands.DelegateCommand(DevicesFilterTappedCommandHandlerTapLock);

    void DevicesFilterTappedCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await DevicesFilterTappedCommandTapLock.RunAsync(async () =>
                    {
                        DevicesFilterTappedCommandHandler();
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }
    public Models.TapLock AddSmartDeviceCommandTapLock
    {
        get => _addSmartDeviceCommandTapLock;
        set => SetProperty(ref _addSmartDeviceCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand? _addSmartDeviceCommand;
    public Prism.Commands.DelegateCommand AddSmartDeviceCommand =>
        _addSmartDeviceCommand ??= new Prism.Commands.DelegateCommand(AddSmartDeviceCommandHandlerTapLock);

    void AddSmartDeviceCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await AddSmartDeviceCommandTapLock.RunAsync(async () =>
                    {
                        // This handler returns a Task and is awaited, so the page stays locked
                        // until the Bluetooth check, alert or navigation completes.
                        await AddSmartDeviceCommandHandler();
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }
    public Models.TapLock SortDevicesCommandTapLock
    {
        get => _sortDevicesCommandTapLock;
        set => SetProperty(ref _sortDevicesCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand? _sortDevicesCommand;
    public Prism.Commands.DelegateCommand SortDevicesCommand =>
        _sortDevicesCommand ??= new Prism.Commands.DelegateCommand(SortDevicesCommandHandlerTapLock);

    void SortDevicesCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await SortDevicesCommandTapLock.RunAsync(async () =>
                    {
                        // Synchronous handler, so the lock is released as soon as the list has
                        // been rebuilt.
                        SortDevicesCommandHandler();
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }
    public Models.TapLock SearchDeviceCommandTapLock
    {
        get => _searchDeviceCommandTapLock;
        set => SetProperty(ref _searchDeviceCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand? _searchDeviceCommand;
    public Prism.Commands.DelegateCommand SearchDeviceCommand =>
        _searchDeviceCommand ??= new Prism.Commands.DelegateCommand(SearchDeviceCommandHandlerTapLock);

    void SearchDeviceCommandHandlerTapLock()
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await SearchDeviceCommandTapLock.RunAsync(async () =>
                    {
                        SearchDeviceCommandHandler();
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }
    public Models.TapLock DeviceTappedCommandTapLock
    {
        get => _deviceTappedCommandTapLock;
        set => SetProperty(ref _deviceTappedCommandTapLock, value);
    }
    Prism.Commands.DelegateCommand<Models.OperatorModel>? _deviceTappedCommand;
    public Prism.Commands.DelegateCommand<Models.OperatorModel> DeviceTappedCommand =>
        _deviceTappedCommand ??= new Prism.Commands.DelegateCommand<Models.OperatorModel>(DeviceTappedCommandHandlerTapLock);

    void DeviceTappedCommandHandlerTapLock(Models.OperatorModel device)
    {
        if (_isPageTapLocked)
            return;

        _isPageTapLocked = true;
        Application.Current!.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await DeviceTappedCommandTapLock.RunAsync(async () =>
                    {
                        // Awaited, so the page stays locked until the Bluetooth check or the
                        // navigation to the detail page finishes.
                        await DeviceTappedCommandHandler(device);
                    }
                );
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }

    /// <summary>
    /// Starts false, so the first sort flips it to true and leaves the list ascending.
    /// </summary>
    bool _isAscendingOrder;
	/// <summary>
	/// The full, unfiltered device list. After LoadAllDevices it is the same instance as
	/// FilteredHomeDevices until a filter, search or sort assigns a new collection.
	/// </summary>
	ObservableCollection<Models.OperatorModel> _homeDevices;
    /// <summary>
    /// Loads the devices and subscribes the three handlers. The subscriptions stay active after
    /// leaving the tab, until RootChangedEvent removes them.
    /// </summary>
    public void OnNavigatedTo(Prism.Navigation.Regions.NavigationContext navigationContext)
    {
        LoadAllDevices();
        _eventAggregator.GetEvent<Events.DevicesUpdatedEvent>().Subscribe(DevicesUpdatedEventHandler);
        _eventAggregator.GetEvent<Events.OperatorDiscoveredEvent>().Subscribe(OperatorDiscoveredEventHandler);
        _eventAggregator.GetEvent<Events.RootChangedEvent>().Subscribe(RootChangedEventHandler);
    }

    /// <summary>
    /// Removes all three subscriptions, including its own, so the handlers stop firing once the
    /// root changes.
    /// </summary>
    void RootChangedEventHandler()
    {
        _eventAggregator.GetEvent<Events.DevicesUpdatedEvent>().Unsubscribe(DevicesUpdatedEventHandler);
        _eventAggregator.GetEvent<Events.OperatorDiscoveredEvent>().Unsubscribe(OperatorDiscoveredEventHandler);
        _eventAggregator.GetEvent<Events.RootChangedEvent>().Unsubscribe(RootChangedEventHandler);
    }

    async void OperatorDiscoveredEventHandler(Models.OperatorModel discoveredDevice)
    {
        // Searches only the currently shown list, so a device hidden by a filter or search is not
        // updated here.
        Models.OperatorModel? device = FilteredHomeDevices.FirstOrDefault(device => device.SerialNumber == discoveredDevice.SerialNumber);

        // Writes to the database only when the serial matches and the Uuid has changed. Example: a
        // stored Uuid X, then a discovery with the same serial and Uuid Y, sets Y, saves it by
        // serial and publishes FavoritesUpdatedEvent.
        if (device is not null && device.SerialNumber == discoveredDevice.SerialNumber && device.Uuid != discoveredDevice.Uuid)
        {
            device.Uuid = discoveredDevice.Uuid;
            await _database.UpdateOperatorBySerialAsync(device);
            _eventAggregator.GetEvent<Events.FavoritesUpdatedEvent>().Publish();
        }
    }

    /// <summary>
    /// Returning true lets the region reuse this instance for every navigation request aimed at it.
    /// </summary>
    public bool IsNavigationTarget(Prism.Navigation.Regions.NavigationContext navigationContext)
    {
        return true;
    }

    /// <summary>
    /// Intentionally empty: the event subscriptions are not touched when navigating away.
    /// </summary>
    public void OnNavigatedFrom(Prism.Navigation.Regions.NavigationContext navigationContext)
    {
    }

    /// <summary>
    /// Raised elsewhere when stored devices change. The full list is read again from the database.
    /// </summary>
    private void DevicesUpdatedEventHandler()
    {
        LoadAllDevices();
    }

    [BoilerplateGenerator.PrismTapLockCommand]
    public async Task AddSmartDeviceCommandHandler()
    {
        // When Bluetooth is off, it asks the service to switch it on and returns without
        // navigating. On iOS without Bluetooth permission, it also shows an alert and then opens
        // the Bluetooth settings. Navigation happens only when Bluetooth already reports enabled.
        if (!await _bluetoothConnectionService.IsBluetoothEnabled())
        {
            _bluetoothConnectionService.SwitchOnBluetooth();
            if (Utilities.PlatformHardware.IsIos() && !_bluetoothConnectionService.IsBluetoothPermissionsGiven())
            {
                await _alertService.DisplayAlert(Resources.LanguageResources.LanguageResource.BluetoothRequiredPopupTitle, Resources.LanguageResources.LanguageResource.BluetoothRequiredPopupBody, Resources.LanguageResources.LanguageResource.Ok);
                _bluetoothConnectionService.OpenBluetoothSettings();
            }
            return;
        }
		await Prism.Navigation.INavigationServiceExtensions.NavigateAsync(_navigationService, "AddSmartDevicePage");
	}

    [BoilerplateGenerator.PrismTapLockCommand]
    public void SortDevicesCommandHandler()
    {
        // Always sorts the full list, by lowercase description and then by name, so any active
        // filter or search result is replaced. The direction flag then flips: odd calls leave it
        // ascending, even calls reverse it. Example: the first call gives A before B, the second
        // gives B before A.
        FilteredHomeDevices = new ObservableCollection<Models.OperatorModel>(_homeDevices.OrderBy(x => x.GetDescription().ToLower()).ThenBy(x => x.Name));
		_isAscendingOrder = !_isAscendingOrder;
        if (!_isAscendingOrder)
        {
            FilteredHomeDevices = new ObservableCollection<Models.OperatorModel>(FilteredHomeDevices.Reverse());
        }
	}

    [BoilerplateGenerator.PrismTapLockCommand]
    public void SearchDeviceCommandHandler()
    {
        // Works as a toggle. Closing search restores the full list (the same instance, not a copy)
        // and clears the text. Opening only sets the flag; filtering happens through
        // SearchTextChangedCommand.
        if (IsSearchActive)
        {
            IsSearchActive = false;
            FilteredHomeDevices = _homeDevices;
            SearchText = "";
            return;
        }
        IsSearchActive = true;
    }

    [BoilerplateGenerator.PrismTapLockCommand]
    public async Task DeviceTappedCommandHandler(Models.OperatorModel device)
    {
        // GSM devices and demo operators open without Bluetooth. For any other device with
        // Bluetooth off, it asks the service to switch it on and stops there.
        if (!(device.ProductType == Enums.ProductsEnum.GSM || device.IsDemoOperator))
        {
            if (!await _bluetoothConnectionService.IsBluetoothEnabled())
            {
                _bluetoothConnectionService.SwitchOnBluetooth();
                return;
            }
        }

        // The detail page reads the device under this key.
        Prism.Navigation.INavigationParameters parameters = new Prism.Navigation.NavigationParameters
        {
            { "DeviceDetailPageDevice", device }
        };
        // GSM devices go to the ultra detail page; every other product type goes to the smart
        // detail page.
        await Prism.Navigation.INavigationServiceExtensions.NavigateAsync(_navigationService, device.ProductType == Enums.ProductsEnum.GSM ? "UltraDeviceDetailPage" : "SmartDeviceDetailPage", parameters);
    }

    /// <summary>
    /// Fire-and-forget: the database read runs on a pool thread, and the results are applied on the
    /// main thread through the task manager. Callers return before the list is filled.
    /// </summary>
    private void LoadAllDevices()
    {
        _ = Task.Run(async () =>
        {
            List<Models.OperatorModel> allDevices = await _database.GetOperatorsAsync();
            _taskManager.InvokeOnMainThread(() =>
            {
                FilteredHomeDevices = new ObservableCollection<Models.OperatorModel>(allDevices);
                // The full list and the shown list become the same collection here.
                _homeDevices = FilteredHomeDevices;
                IsInitializing = false;
                // False when the database returns no operators, which lets the view show its empty
                // state.
                DevicesVisible = allDevices.Any();
                // Keeps the first device of each description for the filter panel. Example:
                // descriptions A, B, A give two entries, A and B.
                DistinctDevices = new(FilteredHomeDevices.DistinctBy(device => device.Description));
            });
        });
    }
}
