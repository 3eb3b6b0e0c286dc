/*
 * Sits between background entry points and the app's data and device services. Construction sets
 * the language, turns off in-app toasts, subscribes to IO status updates and starts a background
 * load of settings, operators and their activations. Two completion sources hold callers back
 * until that load is done: one is released once settings are read, the other once every operator's
 * activations are translated and cached in ActivationModels. GSM IO status events then update the
 * cached activations in place and publish the operator's Uuid. A PIN flow pairs a notification
 * channel with a completion source, which the result event, a ten-second timer or a stop call can
 * complete.
 */
using LorviVio.Constants;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Enums.Activations;
using LorviVio.Events;
using LorviVio.Events.Gsm;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Models.GeoFences;
using LorviVio.Models.Security;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Prism.Events;
using Shiny.Notifications;

namespace LorviVio.Services;

internal class BackgroundMediatorService : IBackgroundMediatorService
{
    private readonly IDatabaseService _database;
    private readonly IEventAggregator _eventAggregator;
    private readonly ITransferService _transferService;
    private readonly IActivationService _activationService;
    private readonly IBleManagerService _bleManagerService;
    private readonly IGsmService _gsmService;
    private readonly ILoggerService _loggerService;
    private readonly INtpService _ntpService;
    private readonly IUserAuthenticationService _userAuthenticationService;
    private readonly IBluetoothConnectionService _bluetoothConnectionService;
    private readonly NotificationManager _notificationManager;

    /// <summary>
    /// Null until the background load assigns it. Methods that read it await _actionsLoaded first.
    /// </summary>
    public List<OperatorModel> OperatorModels;
    /// <summary>
    /// Cache of every loaded operator's activations, with translated names and status fields. The
    /// IO handler changes these objects in place, so lists returned by the WithStatuses methods
    /// hold the same objects and show later updates.
    /// </summary>
    public List<ActivationModel> ActivationModels = new();
    private SettingsModel? _settings;

    /// <summary>
    /// Released right after settings are read and before operators load, so settings getters don't
    /// wait for the slower activation load.
    /// </summary>
    private TaskCompletionSource _settingsLoaded = new();
    /// <summary>
    /// Released once, after the last operator's activations are added. It is never reset, so later
    /// awaits return at once.
    /// </summary>
    private TaskCompletionSource _actionsLoaded = new();

    private TimerWithCancellation _timerWithCancellation;
    private bool _highContrastModeActivated;

    /// <summary>
    /// Replaced at the start of each authentication attempt and after a stop, because a completed
    /// source cannot be completed again.
    /// </summary>
    private TaskCompletionSource<bool> _authenticationResult = new();
    /// <summary>
    /// Lets CompleteAuthenticationTask tell a stop apart from a plain false result. It also keeps
    /// the timeout handler from completing the source after a stop.
    /// </summary>
    private bool _securityVerificationCancelled;

    public bool TapLock { get; set; }

    public BackgroundMediatorService(
        IDatabaseService database,
        IEventAggregator eventAggregator,
        ITransferService transferService,
        IActivationService activationService,
        IBleManagerService bleManagerService,
        IGsmService gsmService,
        ILoggerService loggerService,
        INtpService ntpService,
        ICustomToastService toastService,
        IUserAuthenticationService userAuthenticationService,
        NotificationManager notificationManager,
        IBluetoothConnectionService bluetoothConnectionService)
    {
        _database = database;
        _eventAggregator = eventAggregator;
        _transferService = transferService;
        _activationService = activationService;
        _bleManagerService = bleManagerService;
        _gsmService = gsmService;
        _loggerService = loggerService;
        _ntpService = ntpService;
        _userAuthenticationService = userAuthenticationService;
        _notificationManager = notificationManager;
        _bluetoothConnectionService = bluetoothConnectionService; 

        LanguageHelpers.SetConfiguredLanguage();

        toastService.DisableInAppToastMessages();

        _eventAggregator.GetEvent<IoStatusUpdateEvent>().Subscribe(IoStatusUpdateHandler);

        // Started without awaiting so construction returns at once. Anything that needs the loaded
        // data waits on the completion sources.
        _ = Task.Run(LoadOperatorModelsAndActions);
    }

    private async Task LoadOperatorModelsAndActions()
    {
        _settings = await _database.GetSettingsAsync();
        // Signalled before operators are fetched, which unblocks the settings getters early.
        _settingsLoaded.TrySetResult();

        OperatorModels = await GetAllDevicesAsync();

        // Read once here and used by the IO handler when choosing status colours. Settings changed
        // later are not seen by this instance.
        _highContrastModeActivated = _settings.HighContrastModeActivated;

        foreach (OperatorModel op in OperatorModels)
        {
            // Operators are handled one at a time, in list order. Each one's activations get
            // translated names and the high-contrast flag, then are appended to the cache.
            ActivationModels.AddRange((await GetActivationsAsync(op.Uuid))
                .Select(actionStatus =>
                {
                    actionStatus.Name = LanguageHelpers.Translate(actionStatus.Name);
                    actionStatus.HighContrastModeActivated = _settings?.HighContrastModeActivated ?? false;

                    // Gate and door status entries get an icon that matches their stored state
                    // description, before any IO update has arrived.
                    if (actionStatus.Type is GsmActionTypeEnum.GateStatus or GsmActionTypeEnum.DoorStatus)
                    {
                        actionStatus.IconUri = GsmGateStatusImageMapper.Map(
                            actionStatus.IoStateDescription, actionStatus.Type, actionStatus.IconUri);
                    }

                    return actionStatus;
                }));
        }

        _actionsLoaded.TrySetResult();
    }

    public async Task<GeoFenceModel?> GetGeoFenceAsync(Guid regionIdentifier)
    {
        return await _database.GetGeoFenceAsync(regionIdentifier);
    }

    public void SubscribeForUserAuthenticationResult()
    {
        _eventAggregator.GetEvent<BackgroundPinAuthenticationResultEvent>().Subscribe(AuthenticationResultEventHandler);
    }
    
    public void UnsubscribeForUserAuthenticationResult()
    {
        _eventAggregator.GetEvent<BackgroundPinAuthenticationResultEvent>().Unsubscribe(AuthenticationResultEventHandler);
    }

    private void AuthenticationResultEventHandler(bool successfulAuthentication)
    {
        // TrySetResult ignores repeats, so only the first result for the current source counts.
        _authenticationResult.TrySetResult(successfulAuthentication);
    }

    public async Task<RequestSecurityPinTaskResult> CompleteAuthenticationTask()
    {
        _securityVerificationCancelled = false;
        
        // A new source for each attempt, because the previous one may already be completed.
        _authenticationResult = new TaskCompletionSource<bool>();
        // If no result comes within ten seconds, PinAuthenticationTimeoutHandler completes the
        // source with false, which ends as Failed.
        _timerWithCancellation = new TimerWithCancellation(TimeSpan.FromSeconds(10),
            PinAuthenticationTimeoutHandler, false);

        _timerWithCancellation.Start();
        // Completes when the authentication result event arrives, when the timeout handler sets
        // false, or when StopAuthenticationTask completes the source before swapping in a new one.
        var result = await _authenticationResult.Task;
        _timerWithCancellation.Stop();

        // Checked before the result because a stop also completes with false. For example, a stop
        // after 3 s gives result false with the flag set, so the method returns Cancelled, not
        // Failed.
        if (_securityVerificationCancelled)
        {
            return RequestSecurityPinTaskResult.Cancelled;
        }
        
        if (result)
        {
            return RequestSecurityPinTaskResult.Successful;
        }
        
        return RequestSecurityPinTaskResult.Failed;
    }

    public async Task StopAuthenticationTask()
    {
        // Set before the source is completed so that the awaiting CompleteAuthenticationTask sees
        // the flag when it resumes.
        _securityVerificationCancelled = true; 
        _authenticationResult.TrySetResult(false);
        // Swapped after completing, so a late result event or timeout lands on a source that
        // nothing awaits.
        _authenticationResult = new TaskCompletionSource<bool>();
    }

    private void PinAuthenticationTimeoutHandler()
    {
        if (!_securityVerificationCancelled)
        {
            _authenticationResult.TrySetResult(false);
        }
    }
    
    public async Task<List<OperatorModel>> GetAllDevicesAsync()
    {
        List<OperatorModel> operators = await _database.GetOperatorsAsync();
        var operatorList = new List<OperatorModel>();
        
        foreach (OperatorModel op in operators)
        {
            // Translates each description and applies the product-type image. The returned list
            // holds the same objects the database call returned.
            op.Description = LanguageHelpers.Translate(op.Description);
            operatorList.Add(SetDefaultImage(op));
        }
        
        return operatorList;
    }

    public async Task<List<ActivationModel>> GetFavoritesAsync()
    {
        // Taken from the activation service rather than the cache, so no IO status fields are set.
        // Sorted ascending by FavoriteIndex.
        List<ActivationModel> favorites = (await _activationService.GetFavorites())
            .OrderBy(x => x.FavoriteIndex)
            .ToList();

        foreach (ActivationModel a in favorites)
        {
            a.Name = LanguageHelpers.Translate(a.Name);
        }

        return favorites;
    }

    public async Task<List<ActivationModel>> GetFavoritesWithStatusesAsync()
    {
        // Served from the cache after the load, so status fields set by IO updates are included.
        await _actionsLoaded.Task;

        return ActivationModels
            .Where(x => x.Favorite)
            .OrderBy(x => x.FavoriteIndex)
            .ToList();
    }
    
    public async Task<List<ActivationModel>> GetActivationsAsync(Guid operatorGuid)
    {
        // Returns activations as the service gives them, untranslated. The background load calls
        // this and translates them afterwards.
        return await _activationService.GetActivations(operatorGuid);
    }

    public async Task<List<ActivationModel>> GetActivationsWithStatusesAsync(Guid operatorGuid)
    {
        await _actionsLoaded.Task;

        return ActivationModels.Where(x => x.OperatorGuid == operatorGuid).ToList();
    }

    public async Task<List<NotificationModel>> GetNotificationsAsync()
    {
        await _actionsLoaded.Task;
        // Waits for the load because it filters against OperatorModels. Notifications whose
        // OperatorGuid matches no loaded operator are dropped, and the rest are sorted newest
        // first.
        List<NotificationModel> notifications = (await _database.GetNotificationsAsync())
            .Where(notification => OperatorModels.Any(device => notification.OperatorGuid == device.Uuid))
            .OrderByDescending(x => x.Timestamp)
            .ToList();

        foreach (NotificationModel n in notifications)
        {
            n.Title = LanguageHelpers.Translate(n.Title);
            n.Description = LanguageHelpers.Translate(n.Description);
        }

        return notifications;
    }

    public async Task<ActivationResponseEnum> PerformActivationAsync(Guid operatorUuid, int triggerId)
    {
        OperatorModel? foundOperator = await _database.GetOperatorByGuidAsync(operatorUuid);
        if (foundOperator is null)
        {
            // An unknown Uuid yields ACTIVATION_FAILED instead of throwing.
            return ActivationResponseEnum.ACTIVATION_FAILED;
        }

        if (foundOperator.ProductType == ProductsEnum.GSM)
        {
            // GSM operators go through the GSM service with the device id, demo flag and the value
            // 5. Every other product type goes through the activation service with the whole
            // operator.
            return await _gsmService.SendActivation(foundOperator.DeviceId, triggerId, foundOperator.IsDemoOperator, 5);
        }

        return await _activationService.SendActivation(foundOperator, triggerId);
    }

    public async Task<UserAuthenticationModel> GetSecurityPinAsync()
    {
        return await _userAuthenticationService.GetAuthenticationConfiguration();
    }

    public async Task SendPinAuthenticationNotification()
    {
        var payload = new Dictionary<string, string> { { "EnterSecurityPinPayload", LanguageResource.EnterPin } };

        var notification = new Notification
        {
            Title = LanguageResource.ActionActivated,
            Message = LanguageResource.EnterPin,
            Payload = payload,
            Channel = "com.velnevel.dranonoremote.securitypin",
            Id = 1
        };

        // The notification is built first, but nothing is sent unless the channel is registered.
        // If it is missing, this throws.
        if (_notificationManager.GetChannel("com.velnevel.dranonoremote.securitypin") is null)
        {
            throw new Exception("Channel does not exist");
        }
        
        await _notificationManager.Send(notification);
    }

    public async Task RemovePinAuthenticationNotification()
    {
        // Removes the channel and adds it again under the same identifier, with high importance, a
        // text-reply action for entering the PIN and a cancel action. This leaves the channel
        // registered for the next send check.
        _notificationManager.RemoveChannel("com.velnevel.dranonoremote.securitypin");
        _notificationManager.AddChannel(new Channel
        {
            Identifier = "com.velnevel.dranonoremote.securitypin",
            Description = NotificationChannelConstants.EnterSecurityPinChannelDescription,
            Importance = global::Shiny.Notifications.ChannelImportance.High,
            Actions =
            {
                new ChannelAction
                {
                    Identifier = "EnterSecurityPin",
                    Title = LanguageResource.EnterPin,
                    ActionType = ChannelActionType.TextReply
                },
                new ChannelAction
                {
                    Identifier = "EnterSecurityPinCancel",
                    Title = LanguageResource.Cancel,
                    ActionType = ChannelActionType.None
                }
            }
        });
    }
    
    public async Task<OperatorModel?> GetOperatorAsync(Guid operatorUuid)
    {
        OperatorModel? foundOperator = await _database.GetOperatorByGuidAsync(operatorUuid);
        if (foundOperator is null)
        {
            return null;
        }
        
        // Same translation and image handling as GetAllDevicesAsync, applied to a single operator.
        foundOperator.Description = LanguageHelpers.Translate(foundOperator.Description);
        
        return SetDefaultImage(foundOperator);
    }
    
    public IEventAggregator GetEventAggregator()
    {
        return _eventAggregator;
    }
    
    public IBleManagerService GetBleManagerService()
    {
        return _bleManagerService;
    }

    public ILoggerService GetLoggerService()
    {
        return _loggerService;
    }

    public void StartBleScanning()
    {
        // Runs off the caller's thread. Scanning starts only when permissions are granted and
        // Bluetooth is enabled. Otherwise nothing happens and the caller gets no report.
        _ = Task.Run(async () =>
        {
            var hasPermissions = _bluetoothConnectionService.IsBluetoothPermissionsGiven();

            if (hasPermissions)
                hasPermissions = await _bluetoothConnectionService.IsBluetoothEnabled();

            if (hasPermissions)
                _transferService.StartScanningForOperators();
        });
    }

    public void StopBleScanning()
    {
        _transferService.StopScanningForOperators();
    }

    public async Task<DefaultHomeViewEnum> GetDefaultHomeViewAsync()
    {
        // Settings getters wait only for settings, not for operators and activations.
        await _settingsLoaded.Task;

        return _settings.DefaultHomeView;
    }

    public void StartGsmPolling()
    {
        // Uses the operator list captured at load (waiting for the load to finish), so devices added
        // later are not polled until the service reloads.
        AsyncHelper.RunSync(() => _actionsLoaded.Task);
        var gsmDevices = OperatorModels.Where(x => x.ProductType == ProductsEnum.GSM);

        foreach (var device in gsmDevices)
        {
            // Each GSM device is polled with its own RefreshPermission value.
            _gsmService.StartIoStatusPoll(device.DeviceId, device.RefreshPermission);
        }
    }

    public void StopGsmPolling()
    {
        _gsmService.StopIoStatusPoll();
    }

    private void IoStatusUpdateHandler(Models.IoStateModel.Root ioStatus)
    {
        // An update for a device id that no loaded operator has is ignored, and no event is
        // published.
        var operatorToUpdate = OperatorModels.FirstOrDefault(x => x.DeviceId == ioStatus.DeviceId);
        if (operatorToUpdate is null)
        {
            return;
        }

        foreach (var actionToUpdate in ActivationModels.Where(x => x.OperatorGuid == operatorToUpdate.Uuid))
        {
            // Only status-type entries carry an IO number. Standard actions are skipped so they
            // are not indexed into IOList.
            if (actionToUpdate.Type == GsmActionTypeEnum.Action)
            {
                //skip standard actions as they don't have an IO state
                continue;
            }

            // IoNumber is 1-based. For example, IoNumber 2 reads IOList[1].
            var ioState = ioStatus.IOList[actionToUpdate.IoNumber - 1];

            actionToUpdate.IoStateDescription =
                IoStateToDescriptionMapper.Map(ioState.IOStateID, actionToUpdate.OnStateName,
                    actionToUpdate.OffStateName);

            // The colour is first derived from the activation itself and the cached high-contrast
            // flag. The tint mapper below is then given this colour along with the new description
            // and type, and its result replaces it.
            actionToUpdate.IoStateColor =
                IoStateIdToColorMapper.MapWithCustom(actionToUpdate, _highContrastModeActivated);

            // The icon mapper gets the current icon along with the new description, so the same
            // step serves both initial load and later updates.
            actionToUpdate.IconUri = GsmGateStatusImageMapper.Map(actionToUpdate.IoStateDescription, actionToUpdate.Type,
                actionToUpdate.IconUri);

            actionToUpdate.IoStateColor = GsmGateStatusImageTintMapper.Map(
                actionToUpdate.IoStateDescription, actionToUpdate.Type, actionToUpdate.IoStateColor);
        }

        // Published once per update, after all of the operator's activations have changed, and
        // carries only the operator's Uuid.
        _eventAggregator.GetEvent<BackgroundServicesGsmIoStateChange>().Publish(operatorToUpdate.Uuid);
    }

    private OperatorModel SetDefaultImage(OperatorModel operatorDevice)
    {
        // Picks the image by product type. Any type not listed, including new enum values, gets
        // the last image.
        var defaultImage = operatorDevice.ProductType switch
        {
            ProductsEnum.SDO4Smart => "device_sdo4.png",
            ProductsEnum.GSM => "device_gultra.png",
            ProductsEnum.VSeries or ProductsEnum.Vantage or ProductsEnum.VertX or ProductsEnum.Vector or ProductsEnum.UnknownVx => "device_vx.png",
            _ => "device_dx.png"
        };

        // The net effect is that ImageUri always ends as the product-type image, so any stored
        // image is replaced.
        if (operatorDevice.ImageUri != defaultImage)
        {
            operatorDevice.ImageUri = defaultImage;
        }

        return operatorDevice;
    }

    public async Task<bool> CarAppRequiresDoubleTapActivationsAsync()
    {
        await _settingsLoaded.Task;

        return _settings.CarAppRequiresDoubleTapActivations;
    }

    public async Task<bool> WidgetRequiresDoubleTapActivationsAsync()
    {
        await _settingsLoaded.Task;

        return _settings.WidgetRequiresDoubleTapActivations;
    }

    public async Task<int> GetConnectionTimeoutSecondsAsync()
    {
        // For example, a stored 0 gives 15 and 30 gives 30. Negative values also give 15.
        await _settingsLoaded.Task;

        //this setting will be set to 0 by default, so if it's 0, we need to return our default of 15
        return _settings.ConnectionTimeoutS > 0 ? _settings.ConnectionTimeoutS : 15;
    }

    public async Task<bool> TextToSpeechActivatedAsync()
    {
        await _settingsLoaded.Task;

        // Like the other settings getters, this returns the value read at load, not a fresh
        // database read.
        return _settings.TextToSpeech;
    }
}
