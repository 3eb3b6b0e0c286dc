/*
 * Builds a new share or edits an existing one. A share covers a device, the actions it may
 * trigger, the access type with its limits, the users, and the owner's notification choice, and it
 * is saved through the access sharing service. Initialize fills the state either from an existing
 * share, for edit or view, or from the actions forwarded by the action selection page, for a new
 * share. The page hands its current state to the access duration, manage users and action
 * selection pages, and OnNavigatedTo takes their results back. Saving builds a fresh
 * SharedAccessModel with the device and actions serialized into its payload. It then goes back,
 * twice for a new share, and publishes an event when users were added.
 */
using BoilerplateGenerator;
using DranoNoRemote.Models.AccessSharing.V1;
using LorviVio.Database;
using LorviVio.Database.Mappers;
using LorviVio.Enums;
using LorviVio.Enums.AccessSharing;
using LorviVio.Events.AccessSharing;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using LorviVio.Utilities;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.ObjectModel;

namespace LorviVio.ViewModels.AccessSharing;

internal partial class AddEditSharedAccessPageViewModel : BindableBase, IInitialize, INavigationAware
{
    private readonly ITaskManager _taskManager;
    private readonly INavigationService _navigationService;
    private readonly IAccessSharingService _accessSharingService;
    private readonly IDatabaseService _databaseService;
    private readonly IUserRegistrationService _userRegistrationService;
    private readonly ICustomToastService _toastService;
    private readonly IEventAggregator _eventAggregator;

    [PrismProperty]
    private string _title;

    [PrismProperty]
    private bool _isInitializing;

    /// <summary>
    /// Mirrors _accessTypeModel.AccessType for binding. It falls back to TriggerCount when no
    /// access type model exists.
    /// </summary>
    [PrismProperty]
    private AccessTypeEnum _selectedAccessType;

    [PrismProperty]
    private ObservableCollection<SharedAccessUserModel> _users;

    [PrismProperty]
    private bool _receivePushNotifications;

    [PrismProperty]
    private ObservableCollection<ActivationModel> _actions;

    /// <summary>
    /// Null for a new share; the share being edited or viewed otherwise.
    /// </summary>
    private SharedAccessModel _sharedAccess;

    /// <summary>
    /// Set only from the edit/view navigation model. When true, Save just goes back.
    /// </summary>
    private bool _isViewOnly;

    /// <summary>
    /// A fresh Guid for a new share, replaced by the share's own Guid when editing. The manage
    /// users page and the saved model therefore use the same identity.
    /// </summary>
    private Guid _sharedAccessGuid;

    /// <summary>
    /// For an existing share this comes from the payload. For a new share it is looked up from the
    /// first forwarded action.
    /// </summary>
    private OperatorModel _device;

    /// <summary>
    /// Holds the access type, trigger count, time range, time windows and device type. It is handed
    /// to the access duration page and replaced by what that page returns.
    /// </summary>
    private AccessTypeModel _accessTypeModel;

    public AddEditSharedAccessPageViewModel(ITaskManager taskManager,
        INavigationService navigationService,
        IAccessSharingService accessSharingService,
        IDatabaseService databaseService,
        IUserRegistrationService userRegistrationService,
        ICustomToastService toastService,
        IEventAggregator eventAggregator)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _accessSharingService = accessSharingService;
        _databaseService = databaseService;
        _userRegistrationService = userRegistrationService;
        _toastService = toastService;
        _eventAggregator = eventAggregator;

        // Initialize changes the title only for edit or view, so a new share keeps this one.
        _title = LanguageResource.Share;
        _isInitializing = true;
        _selectedAccessType = AccessTypeEnum.TriggerCount;
        _users = new ObservableCollection<SharedAccessUserModel>();
        _actions = new ObservableCollection<ActivationModel>();
        _sharedAccessGuid = Guid.NewGuid();
    }

    public void Initialize(INavigationParameters parameters)
    {
        // A new share arrives with the actions picked on the action selection page; an existing
        // one with its model, whose payload holds the device and the actions.
        Task.Run(async () =>
        {
            List<ActivationModel> actions = new List<ActivationModel>();

            // The edit/view key is checked first. If neither key is present, the actions stay
            // empty, _accessTypeModel stays null, and the selected type falls back to
            // TriggerCount.
            if (parameters.ContainsKey("AddEditSharedAccessNavigationModel"))
            {
                AddEditSharedAccessNavigationModel navigationModel = parameters.GetValue<AddEditSharedAccessNavigationModel>("AddEditSharedAccessNavigationModel");
                _sharedAccess = navigationModel.SharedAccess;
                _isViewOnly = navigationModel.IsViewOnly;
                _sharedAccessGuid = _sharedAccess.Guid;

                SharedAccessPayloadV1 payload = _accessSharingService.GetAccessPayload(_sharedAccess);
                _device = OperatorModelMapper.FromDb(payload.Operator);
                actions = payload.Activations.Select(ActivationModelMapper.FromDb).ToList();

                // MaximumTriggerCount becomes ActionCount, and a null window list becomes an empty
                // one. TimeWindowsEdited starts false because nothing has changed yet.
                _accessTypeModel = new AccessTypeModel
                {
                    AccessType = _sharedAccess.Type,
                    ActionCount = _sharedAccess.MaximumTriggerCount,
                    StartTimeUtc = _sharedAccess.StartTimeUtc,
                    EndTimeUtc = _sharedAccess.EndTimeUtc,
                    DeviceType = _sharedAccess.ShareDeviceType,
                    TimeWindowCollections = _sharedAccess.TimeWindowCollections ?? new List<TimeWindowCollection>(),
                    TimeWindowsEdited = false
                };
            }
            else if (parameters.ContainsKey("ActionStatusSelectedActionsNavigationModel"))
            {
                actions = parameters.GetValue<List<ActivationModel>>("ActionStatusSelectedActionsNavigationModel");
                // Needs at least one forwarded action, since First throws on an empty list. All
                // the actions are taken to belong to this one device.
                _device = await _databaseService.GetOperatorByGuidAsync(actions.First().OperatorGuid);

                // The same defaults the access duration page falls back to.
                _accessTypeModel = new AccessTypeModel
                {
                    AccessType = AccessTypeEnum.TriggerCount,
                    ActionCount = 2,
                    StartTimeUtc = DateTime.Now.ToUniversalTime(),
                    EndTimeUtc = DateTime.Now.AddDays(1).ToUniversalTime(),
                    DeviceType = GetShareDeviceType(),
                    TimeWindowCollections = new List<TimeWindowCollection>(),
                    TimeWindowsEdited = false
                };
            }

            // Users and the notification switch are filled only for an existing share, so a new
            // share starts with no users and notifications off.
            _taskManager.InvokeOnMainThread(() =>
            {
                if (_sharedAccess is not null)
                {
                    Title = _isViewOnly ? LanguageResource.View : LanguageResource.Edit;
                    Users = new ObservableCollection<SharedAccessUserModel>(_sharedAccess.Users ?? new List<SharedAccessUserModel>());
                    ReceivePushNotifications = _sharedAccess.Owner?.NotificationsEnabled ?? false;
                }

                SelectedAccessType = _accessTypeModel?.AccessType ?? AccessTypeEnum.TriggerCount;
                Actions = new ObservableCollection<ActivationModel>(actions);
                IsInitializing = false;
            });
        });
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    public void OnNavigatedTo(INavigationParameters parameters)
    {
        if (parameters.ContainsKey("AccessDurationNavigationModel"))
        {
            // The duration page returns a whole model. Its device type is set again from _device
            // so it always matches the device being shared.
            _accessTypeModel = parameters.GetValue<AccessDurationNavigationModel>("AccessDurationNavigationModel").AccessTypeModel;
            _accessTypeModel.DeviceType = GetShareDeviceType();
            SelectedAccessType = _accessTypeModel.AccessType;
        }

        if (parameters.ContainsKey("ManageSharedUsersPageReturnNavigationModel"))
        {
            ManageSharedUsersPageReturnNavigationModel navigationModel = parameters.GetValue<ManageSharedUsersPageReturnNavigationModel>("ManageSharedUsersPageReturnNavigationModel");
            // A null user list from the manage users page becomes an empty one.
            Users = new ObservableCollection<SharedAccessUserModel>(navigationModel.SharedAccessUsers ?? new List<SharedAccessUserModel>());
        }

        // The action selection page hands back the whole selection, so it replaces the list.
        if (parameters.ContainsKey("ActionStatusSelectedActionsNavigationModel") && !IsInitializing)
        {
            // On the first navigation the same key carries a new share's actions to Initialize, so
            // the IsInitializing check leaves them to it. Afterwards the key only arrives back
            // from the action selection page.
            Actions = new ObservableCollection<ActivationModel>(parameters.GetValue<List<ActivationModel>>("ActionStatusSelectedActionsNavigationModel"));
        }
    }

    [PrismTapLockCommand]
    private async Task ConfigureAccessTappedCommandHandler()
    {
        // Passes the current model object itself. The page's answer arrives in OnNavigatedTo under
        // the same key.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            { "AccessDurationNavigationModel", new AccessDurationNavigationModel { AccessTypeModel = _accessTypeModel } }
        };

        await _navigationService.NavigateAsync("AccessDurationPage", navigationParameters);
    }

    [PrismTapLockCommand]
    private async Task ManageUsersTappedCommandHandler()
    {
        // IsEditing is true only for an existing share. A null ActionCount is sent as 0 triggers.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            {
                "ManageSharedUsersPageNavigationModel",
                new ManageSharedUsersPageNavigationModel
                {
                    IsEditing = _sharedAccess is not null,
                    SharedAccessGuid = _sharedAccessGuid,
                    SharedAccessUsers = Users.ToList(),
                    SelectedAccessType = SelectedAccessType,
                    SelectedTriggerCounts = _accessTypeModel.ActionCount ?? 0,
                    SelectedOperator = _device
                }
            }
        };

        await _navigationService.NavigateAsync("ManageSharedUsersPage", navigationParameters);
    }

    [PrismTapLockCommand]
    private async Task EditActionsTappedCommandHandler()
    {
        // ReturnSelection with the current actions preselected. The page returns the whole
        // selection, which OnNavigatedTo puts in place of the list.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            {
                "ActionStatusSelectionPageNavigationModel",
                new ActionStatusSelectionNavigationModel
                {
                    DeviceGuid = _device.Uuid,
                    PageMode = ActionStatusSelectionPageModeEnum.ReturnSelection,
                    AlreadySelectedActions = Actions.ToList()
                }
            }
        };

        await _navigationService.NavigateAsync("ActionStatusSelectionPage", navigationParameters);
    }

    [PrismCommand]
    private void RemoveActionTappedCommandHandler(ActivationModel action)
    {
        // Removes from the bound list directly. Save refuses an empty list.
        Actions.Remove(action);
    }

    [PrismTapLockCommand]
    private async Task SaveCommandHandler()
    {
        // Viewing never writes the share.
        if (_isViewOnly)
        {
            await _navigationService.GoBackAsync();
            return;
        }

        // Checked in this order: view-only, then users, then actions. Each failed check shows a
        // toast and stays on the page.
        if (!Users.Any())
        {
            _toastService.Short(LanguageResource.NoUsers);
            return;
        }

        if (!Actions.Any())
        {
            _toastService.Short(LanguageResource.NoActionsSelected);
            return;
        }

        RegisteredUserModel registeredUser = await _userRegistrationService.GetUserAsync();
        SettingsModel settings = await _databaseService.GetSettingsAsync();
        DateTime nowUtc = DateTime.Now.ToUniversalTime();
        // Ultra for GSM devices and Smart for everything else, including a null device.
        bool isUltra = GetShareDeviceType() == ShareDeviceTypeEnum.Ultra;

        // An existing share keeps its owner object, which is changed in place. A new owner is
        // built from the registered user and the stored settings. Either way, the notification
        // switch is written onto it below.
        SharedAccessOwnerModel owner = _sharedAccess?.Owner ?? new SharedAccessOwnerModel
        {
            Name = registeredUser.Name,
            User = new UserModel
            {
                Number = registeredUser.Number,
                CountryCode = registeredUser.CountryCode.ToString(),
                CreatedDateUtc = nowUtc,
                LastModifiedDateUtc = nowUtc,
                OneSignalPlayerId = OneSignalHelper.AppOneSignalPlayerId,
                PreferredLanguage = settings.SelectedLanguage,
                AppBuildTypeEnum = AppBuildTypeHelper.GetEnum()
            }
        };
        owner.NotificationsEnabled = ReceivePushNotifications;

        // Always a new model. The creation date and revocation state are carried over from the
        // existing share, and the last modified date is now. Ultra shares carry the device id,
        // Smart shares the serial number, never both.
        SharedAccessModel sharedAccess = new SharedAccessModel
        {
            Version = AccessSharingService.AccessSharingVersion,
            Guid = _sharedAccessGuid,
            CreatedDateUtc = _sharedAccess?.CreatedDateUtc ?? nowUtc,
            LastModifiedDateUtc = nowUtc,
            AccessRevoked = _sharedAccess?.AccessRevoked,
            AccessRevokedDateUtc = _sharedAccess?.AccessRevokedDateUtc,
            Type = SelectedAccessType,
            StartTimeUtc = _accessTypeModel.StartTimeUtc,
            EndTimeUtc = _accessTypeModel.EndTimeUtc,
            MaximumTriggerCount = _accessTypeModel.ActionCount,
            UltraDeviceId = isUltra ? _device.DeviceId : null,
            SmartSerialNumber = isUltra ? null : _device.SerialNumber,
            ShareDeviceType = isUltra ? ShareDeviceTypeEnum.Ultra : ShareDeviceTypeEnum.Smart,
            DeviceName = _device.Name,
            Users = Users.ToList(),
            Owner = owner,
            SerializedSharedAccessPayload = JsonConvert.SerializeObject(new SharedAccessPayloadV1
            {
                Operator = OperatorModelMapper.ToDb(_device),
                Activations = Actions.Select(ActivationModelMapper.ToDb).ToList()
            }),
            TimeWindowCollections = _accessTypeModel.TimeWindowCollections ?? new List<TimeWindowCollection>()
        };

        // When the save fails, the page shows a toast and stays open with its entries.
        if (!await _accessSharingService.AddOrUpdateSharedAccess(sharedAccess))
        {
            _toastService.Long(LanguageResource.CommunicationFailed);
            return;
        }

        // Users the share did not have before get the welcome message, offered by the page the
        // share was started from.
        bool hasNewUsers = Users.Any(user => _sharedAccess?.Users?.Any(x => x.User.Number == user.User.Number) != true);

        // Example: a share that had users A and B, saved with A, B and C, has new users. For a new
        // share every user counts as new. The check runs before leaving, while Users is still this
        // page's list.
        await _navigationService.GoBackAsync();

        // A new share was opened through the action selection page, which is left as well.
        if (_sharedAccess is null)
        {
            await _navigationService.GoBackAsync();
        }

        if (hasNewUsers)
        {
            // Published after going back, so the page returned to has already resubscribed and
            // generates the welcome message.
            _eventAggregator.GetEvent<AccessShareNewCreatedEvent>().Publish();
        }
    }

    private ShareDeviceTypeEnum GetShareDeviceType()
    {
        return _device?.ProductType == ProductsEnum.GSM ? ShareDeviceTypeEnum.Ultra : ShareDeviceTypeEnum.Smart;
    }
}
