/*
 * A Prism view model for a page that creates or edits a geofence action: a named circle made of a
 * center position and a radius, entry and exit prompt flags, and an ordered list of device
 * triggers. Data arrives through navigation parameters in OnNavigatedTo. A map page returns a
 * position and radius, a selection page returns chosen activations, and an edit entry supplies an
 * existing GeoFenceModel. Database and geocoding work runs inside Task.Run, and bound properties
 * are then set on the main thread through the task manager. Save validates the form and builds a
 * GeoFenceModel, keeping the existing identifiers when editing, then navigates back if the service
 * reports success.
 */
using System.Collections.ObjectModel;
using System.Linq;
using BoilerplateGenerator;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using Prism.AppModel;
using Prism.Mvvm;
using Prism.Navigation;
using Shiny;
using Shiny.Locations;
using LorviVio.Enums;
using LorviVio.Database;
using LorviVio.Models;
using LorviVio.Interfaces;
using LorviVio.Models.Navigation;
using LorviVio.Models.GeoFences;
using LorviVio.Models.Security;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.ViewModels.GeoActions;

internal partial class AddEditGeoActionPageViewModel : BindableBase, IInitialize, INavigationAware, IPageLifecycleAware
{
    readonly ITaskManager _taskManager;
    readonly INavigationService _navigationService;
    readonly IDatabaseService _databaseService;
    readonly IGeoActionService _geoActionService;
    readonly IAlertService _alertService;
    readonly IPermissionService _permissionService;
    readonly IUserAuthenticationService _userAuthenticationService;

    /// <summary>
    /// Each of these fields backs the PascalCase property that the rest of the class reads and
    /// sets; for example, _pageTitle backs PageTitle. The constructor writes the fields directly,
    /// so no change notification fires for the defaults.
    /// </summary>
    [PrismProperty] bool _isInitializing;
    [PrismProperty] string _pageTitle;
    [PrismProperty] int _geoActionRadiusMeters;
    [PrismProperty] bool _promptOnEntry;
    [PrismProperty] bool _promptOnExit;
    [PrismProperty] string _geoActionAddress;
    [PrismProperty] string _smartActionTimeoutText;
    [PrismProperty] string _geoActionName;
    [PrismProperty] bool _isGeoActionNameFocused;
    [PrismProperty] ObservableCollection<GeoFenceTriggerModel> _actionSequence;

    /// <summary>
    /// These flags start true in the constructor so that no error shows before the first save;
    /// ValidateGeoActionForm and the location setters update them.
    /// </summary>
    [PrismProperty] bool _isGeoActionNameValid;
    [PrismProperty] bool _isGeoActionLocationValid;
    [PrismProperty] bool _isGeoActionPromptValid;
    [PrismProperty] bool _isActionSequenceValid;
    [PrismProperty] bool _isAuthenticateOnActionSentEnabled;

    /// <summary>
    /// This stays null until a position is chosen. ValidateGeoActionForm treats null as "location
    /// not set", and the map command checks it to decide whether to pass a preset circle.
    /// </summary>
    Position _geoActionCenterPosition;
    SettingsModel _settings;
    List<OperatorModel> _devices;
    /// <summary>
    /// This is null when creating and holds the edited model when editing; SaveCommandHandler
    /// reuses its Identifier and GroupIdentifier.
    /// </summary>
    GeoFenceModel _geoActionModel;
    /// <summary>
    /// This is read by the icon name mapping in OnNavigatedTo to insert the "_highcont" segment.
    /// </summary>
    bool _highContrastModeActivated;

    public AddEditGeoActionPageViewModel(
        ITaskManager taskManager,
        INavigationService navigationService,
        IDatabaseService databaseService,
        IGeoActionService geoActionService,
        IAlertService alertService,
        IPermissionService permissionService,
        IUserAuthenticationService userAuthenticationService)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _databaseService = databaseService;
        _geoActionService = geoActionService;
        _alertService = alertService;
        _permissionService = permissionService;
        _userAuthenticationService = userAuthenticationService;

        // The defaults are a 150 m radius with the entry prompt on and the exit prompt off. The
        // name starts empty, so saving without typing one fails the length check.
        _isInitializing = true;
        _pageTitle = LanguageResource.CreateGeoAction;
        _geoActionRadiusMeters = 150;
        _promptOnEntry = true;
        _geoActionAddress = LanguageResource.LocationNotSet;
        _smartActionTimeoutText = string.Empty;
        _geoActionName = string.Empty;

        _actionSequence = [];

        _isGeoActionNameValid = true;
        _isGeoActionLocationValid = true;
        _isGeoActionPromptValid = true;
        _isActionSequenceValid = true;
    }

    public void Initialize(INavigationParameters parameters)
    {
        // Devices, settings and the authentication configuration load off the UI thread; only the
        // property assignments are marshalled back to the main thread.
        Task.Run(async () =>
        {
            _devices = await _databaseService.GetOperatorsAsync();
            _settings = await _databaseService.GetSettingsAsync();
            _highContrastModeActivated = _settings.HighContrastModeActivated;
            var authenticationConfiguration = await _userAuthenticationService.GetAuthenticationConfiguration();

            _taskManager.InvokeOnMainThread(() =>
            {
                // A null RequestAuthOnActivationSent counts as false.
                IsAuthenticateOnActionSentEnabled = authenticationConfiguration.RequestAuthOnActivationSent.GetValueOrDefault();
                IsInitializing = false;
                // Focus moves to the name entry 200 ms after the loading state is cleared.
                _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(200), () =>
                {
                    IsGeoActionNameFocused = true;
                });
            });
        });
    }

    [PrismTapLockCommand]
    async Task SearchOnMapCommandHandler()
    {
        // Both Granted and Limited are accepted as enough to pick a location; any other status
        // shows an alert and then opens the app's settings screen.
        var locationPermissionStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
        if (locationPermissionStatus is PermissionStatus.Granted or PermissionStatus.Limited)
        {
            // With no position yet, the map opens without parameters; otherwise the current center
            // and radius are passed so the map can show the existing circle.
            if (_geoActionCenterPosition is null)
                await _navigationService.NavigateAsync("SearchOnMapPage");
            else
            {
                var searchOnMapNavigationModel = new SearchOnMapNavigationModel
                {
                    Position = _geoActionCenterPosition,
                    RadiusMeters = GeoActionRadiusMeters
                };
                var navigationParameters = new NavigationParameters
                {
                    { "SearchOnMapNavigationModel", searchOnMapNavigationModel }
                };
                await _navigationService.NavigateAsync("SearchOnMapPage", navigationParameters);
            }
        }
        else
        {
            await _alertService.DisplayAlert(LanguageResource.LocationPermissionRequired, LanguageResource.LocationPermissionRequiredPopupDesc, LanguageResource.Ok);
            _permissionService.ShowAppDetailSettings();
        }
    }

    [PrismTapLockCommand]
    async Task SetCurrentPositionCommandHandler()
    {
        // The address is resolved from the position through the geo action service, so internet
        // access is checked first, before any permission prompt appears.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await _alertService.DisplayAlert(LanguageResource.InternetAccessRequired, LanguageResource.EnsureInternetConnected, LanguageResource.Ok);
            return;
        }

        var locationPermissionStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
        if (locationPermissionStatus is PermissionStatus.Granted or PermissionStatus.Limited)
        {
            _geoActionCenterPosition = await _geoActionService.GetCurrentPositionAsync();
            GeoActionAddress = await _geoActionService.GetAddressFromPositionAsync(_geoActionCenterPosition);
            // Resetting the flag clears a location error left by an earlier failed save.
            IsGeoActionLocationValid = true;
        }
        else
        {
            await _alertService.DisplayAlert(LanguageResource.LocationPermissionRequired, LanguageResource.LocationPermissionRequiredPopupDesc, LanguageResource.Ok);
            _permissionService.ShowAppDetailSettings();
        }
    }

    [PrismTapLockCommand]
    async void EditSmartActionTimeoutCommandHandler()
    {
        // The timeout text is refreshed by OnAppearing when this page shows again after the
        // settings page.
        await _navigationService.NavigateAsync("SmartSettingsPage");
    }

    [PrismCommand]
    void AddActionCommandHandler()
    {
        // The popup calls DeviceSelectedHandler with the chosen device.
        _alertService.SelectDevicePopup(_devices, DeviceSelectedHandler);
    }

    [PrismCommand]
    void RemoveActionCommandHandler(GeoFenceTriggerModel actionToRemove)
    {
        // The trigger is removed and the remaining ones are renumbered from 1; for example,
        // removing index 2 from 1,2,3 leaves 1,2. A new collection is assigned so the setter
        // notifies the binding, while the trigger objects themselves are mutated.
        var actions = ActionSequence.ToList();
        actions.Remove(actionToRemove);
        var sequenceIndex = 1;
        ActionSequence = new ObservableCollection<GeoFenceTriggerModel>(actions.Select(action =>
        {
            action.SequenceIndex = sequenceIndex++;
            return action;
        }));
    }

    void DeviceSelectedHandler(OperatorModel device)
    {
        Task.Run(async () =>
        {
            // The device's activations are loaded only when the sequence already holds triggers
            // for this device. Matching uses IoNumber for GSM products and TriggerId otherwise,
            // the same key that AddActionsToActionSequence uses.
            var selectedDeviceGeoActions = ActionSequence.Where(a => a.OperatorGuid == device.Uuid).ToList();
            var previouslyAddedOperatorActions = new List<ActivationModel>();

            if (selectedDeviceGeoActions.Any())
            {
                var operatorActivations = await _databaseService.GetActivationsByOperatorGuidAsync(device.Uuid);

                previouslyAddedOperatorActions = operatorActivations
                    .Where(a => selectedDeviceGeoActions.Any(g => g.TriggerId == (a.ProductType == ProductsEnum.GSM ? a.IoNumber : a.TriggerId))).ToList();
            }

            // The already-added activations are passed along with HideAlreadySelectedActions so
            // that the selection page does not offer them again.
            var navigationParameters = new NavigationParameters
            {
                {
                    "ActionStatusSelectionPageNavigationModel", new ActionStatusSelectionNavigationModel
                    {
                        DeviceGuid = device.Uuid,
                        PageMode = ActionStatusSelectionPageModeEnum.ReturnSelection,
                        AlreadySelectedActions = previouslyAddedOperatorActions,
                        HideAlreadySelectedActions = true,
                        HideStatuses = true,
                        HideInputs = true
                    }
                }
            };

            // Navigation is started from the main thread because this handler's work runs inside
            // Task.Run.
            _taskManager.InvokeOnMainThread(async () =>
            {
                await _navigationService.NavigateAsync("ActionStatusSelectionPage", navigationParameters);
            });
        });
    }

    [PrismTapLockCommand]
    async Task SaveCommandHandler()
    {
        // When authentication on activation is enabled, this notice appears on every save attempt,
        // even one that then fails validation.
        if (IsAuthenticateOnActionSentEnabled)
            await _alertService.DisplayAlert(LanguageResource.GeoActionSecurityTitle, LanguageResource.GeoActionSecurityDesc, LanguageResource.Ok);

        if (!ValidateGeoActionForm())
            return;

        // When editing, the new model carries the edited model's Identifier and GroupIdentifier;
        // when creating, both get fresh Guids. The trigger list is copied from ActionSequence.
        var geoAction = new GeoFenceModel
        {
            Identifier = _geoActionModel is null ? Guid.NewGuid() : _geoActionModel.Identifier,
            GeoFenceAddress = GeoActionAddress,
            GeoFenceLatitude = _geoActionCenterPosition.Latitude,
            GeoFenceLongitude = _geoActionCenterPosition.Longitude,
            GeoFenceName = GeoActionName,
            GeoFenceRadiusMeters = GeoActionRadiusMeters,
            GeoFenceTriggers = [.. ActionSequence],
            GroupIdentifier = _geoActionModel is null ? Guid.NewGuid() : _geoActionModel.GroupIdentifier,
            IsSystemGeoFence = false,
            NotifyOnEntry = PromptOnEntry,
            NotifyOnExit = PromptOnExit
        };

        // If the service returns false, the page stays open with the form intact.
        if (await _geoActionService.AddOrUpdateGeoActionAsync(geoAction))
            await _navigationService.GoBackAsync();
    }

    /// <summary>
    /// The checks run in a fixed order and stop at the first failure, so flags after the failing
    /// check keep their earlier values. The name is trimmed and written back; for example, "   "
    /// becomes "" and fails the 1 to 30 character rule.
    /// </summary>
    bool ValidateGeoActionForm()
    {
        GeoActionName = GeoActionName.Trim();
        if (GeoActionName.Length is < 1 or > 30)
        {
            IsGeoActionNameValid = false;
            // Focus is toggled off and then on so that a change is raised even when it was already
            // true, which focuses the name entry again.
            IsGeoActionNameFocused = false;
            IsGeoActionNameFocused = true;
            return false;
        }

        IsGeoActionNameValid = true;

        if (_geoActionCenterPosition is null)
        {
            IsGeoActionLocationValid = false;
            return false;
        }

        IsGeoActionLocationValid = true;

        // At least one of the entry or exit prompts must be chosen.
        if (!PromptOnEntry && !PromptOnExit)
        {
            IsGeoActionPromptValid = false;
            return false;
        }
        IsGeoActionPromptValid = true;

        if (!ActionSequence.Any())
        {
            IsActionSequenceValid = false;
            return false;
        }
        IsActionSequenceValid = true;

        return true;
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }
    public void OnNavigatedTo(INavigationParameters parameters)
    {
        if (parameters.ContainsKey("SearchOnMapNavigationModel"))
        {
            // The loading state covers reverse geocoding. If the address comes back null or empty,
            // the new position is still kept, but the address, the radius and the location flag
            // stay unchanged.
            IsInitializing = true;
            var searchOnMapNavigationModel = (SearchOnMapNavigationModel)parameters[nameof(SearchOnMapNavigationModel)];
            _geoActionCenterPosition = searchOnMapNavigationModel.Position;
            Task.Run(async () =>
            {
                var address = await _geoActionService.GetAddressFromPositionAsync(_geoActionCenterPosition);
                _taskManager.InvokeOnMainThread(() =>
                {
                    if (string.IsNullOrEmpty(address))
                    {
                        IsInitializing = false;
                        return;
                    }

                    GeoActionAddress = address;
                    GeoActionRadiusMeters = searchOnMapNavigationModel.RadiusMeters;
                    IsInitializing = false;
                    IsGeoActionLocationValid = true;
                });
            });
        }

        // Activations returned from the selection page are appended to the sequence.
        if (parameters.ContainsKey("ActionStatusSelectedActionsNavigationModel"))
        {
            var actionStatusSelectedActionsNavigationModel = parameters.GetValue<List<ActivationModel>>("ActionStatusSelectedActionsNavigationModel");
            AddActionsToActionSequence(actionStatusSelectedActionsNavigationModel);
        }

        // Everything below applies only when an existing geo action is being edited.
        if (!parameters.ContainsKey("AddEditGeoActionNavigationModel")) return;

        var addEditGeoActionNavigationModel = parameters.GetValue<AddEditGeoActionNavigationModel>("AddEditGeoActionNavigationModel");
        _geoActionModel = addEditGeoActionNavigationModel.GeoActionModel;

        GeoActionName = _geoActionModel.GeoFenceName;
        _geoActionCenterPosition = new Position(_geoActionModel.GeoFenceLatitude, _geoActionModel.GeoFenceLongitude);
        GeoActionAddress = _geoActionModel.GeoFenceAddress;
        GeoActionRadiusMeters = _geoActionModel.GeoFenceRadiusMeters;
        PromptOnEntry = _geoActionModel.NotifyOnEntry;
        PromptOnExit = _geoActionModel.NotifyOnExit;

        // The background task works on this local reference.
        var geoActionModel = _geoActionModel;
        Task.Run(async () =>
        {
            _highContrastModeActivated = (await _databaseService.GetSettingsAsync()).HighContrastModeActivated;

            foreach (var geoActionTrigger in geoActionModel.GeoFenceTriggers)
            {
                // GSM icons get the name "gray", then optionally "_highcont", then "_" and the
                // full IconUri, all lowercased; for example, "gsm_x" in high contrast becomes
                // "gray_highcont_gsm_x".
                if (geoActionTrigger.IconUri.Contains("gsm"))
                {
                    geoActionTrigger.MappedIconUri = ("gray" + ($"{(_highContrastModeActivated ? "_highcont" : "")}") + "_" + $"{geoActionTrigger.IconUri}").ToLower();
                    continue;
                }

                if (geoActionTrigger.IconUri.IsEmpty()) continue;
                // The text before the first "_" is the base color, and splitting on that color
                // leaves the rest; for example, "green_lock" gives "green" and "_lock", mapped to
                // "green_highcont_lock" or "green_lock".
                var iconBaseColor = geoActionTrigger.IconUri.Split("_")[0];
                var iconDetails = geoActionTrigger.IconUri.Split([iconBaseColor], StringSplitOptions.RemoveEmptyEntries);
                geoActionTrigger.MappedIconUri = (iconBaseColor + ($"{(_highContrastModeActivated ? "_highcont" : "")}") + iconDetails[0]).ToLower();
            }

            _taskManager.InvokeOnMainThread(() =>
            {
                // The collection is replaced only after every icon has been mapped.
                ActionSequence = new ObservableCollection<GeoFenceTriggerModel>(geoActionModel.GeoFenceTriggers);
            });
        });
    }

    void AddActionsToActionSequence(List<ActivationModel> selectedActions)
    {
        var actionSequence = ActionSequence.ToList();
        // New triggers are numbered after the existing ones; with 2 existing, they become 3, 4 and
        // so on. The counter only advances for activations that pass the duplicate filter.
        var sequenceIndex = actionSequence.Count + 1;

        // An activation is skipped when the sequence already has a trigger with the same operator
        // and trigger key, where the key is IoNumber for GSM and TriggerId otherwise.
        var newActions = (from action in selectedActions
            where !actionSequence.Any(g => g.OperatorGuid == action.OperatorGuid && g.TriggerId == (action.ProductType == ProductsEnum.GSM ? action.IoNumber : action.TriggerId))
            select new GeoFenceTriggerModel
            {
                DeviceName = action.OperatorName,
                TriggerId = action.ProductType == ProductsEnum.GSM ? action.IoNumber : action.TriggerId,
                IconUri = action.IconUri,
                MappedIconUri = action.MappedIconUri,
                OperatorGuid = action.OperatorGuid,
                SequenceIndex = sequenceIndex++,
                TriggerName = action.Name,
                Identifier = Guid.NewGuid()
            }).ToList();

        // When nothing new was added, the collection is left as it is.
        if (!newActions.Any()) return;
        actionSequence.AddRange(newActions);

        _taskManager.InvokeOnMainThread(() =>
        {
            ActionSequence = new ObservableCollection<GeoFenceTriggerModel>(actionSequence);
        });
    }

    public void OnAppearing()
    {
        // Settings are reloaded 300 ms after each appearance, so a timeout changed on the smart
        // settings page shows up on return.
        _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(300), GetLatestSettings);
    }

    void GetLatestSettings()
    {
        Task.Run(async () =>
        {
            _settings = await _databaseService.GetSettingsAsync();

            _taskManager.InvokeOnMainThread(() =>
            {
                // For example, a ConnectionTimeoutS of 30 displays as "30 " followed by the
                // localized word for seconds.
                SmartActionTimeoutText = $"{_settings.ConnectionTimeoutS} {LanguageResource.Seconds}";
            });
        });
    }

    public void OnDisappearing()
    {
    }
}
