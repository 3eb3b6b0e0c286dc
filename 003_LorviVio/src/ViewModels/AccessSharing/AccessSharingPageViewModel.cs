/*
 * Lists the shares the registered user takes part in, split into those the user owns and those
 * shared with the user, and sends each row action to the access sharing service or to another
 * page. Loading runs on a background task, sorts each share by comparing its owner's number with
 * the registered user's number, and then publishes two new collections and their visibility flags
 * on the main thread. The first load, started from Initialize, asks the server. Later loads, on
 * reappearing or on an update event, read the local database. Event subscriptions exist only while
 * the page is visible.
 */
using BoilerplateGenerator;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Events.AccessSharing;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.Navigation;
using Prism.AppModel;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.ObjectModel;

namespace LorviVio.ViewModels.AccessSharing;

internal partial class AccessSharingPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    private readonly ITaskManager _taskManager;
    private readonly INavigationService _navigationService;
    private readonly IAccessSharingService _accessSharingService;
    private readonly IDatabaseService _databaseService;
    private readonly IUserRegistrationService _userRegistrationService;
    private readonly IAlertService _alertService;
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// True until the first load has published its lists. OnAppearing checks it so it does not
    /// start a local reload while the first server load is still running.
    /// </summary>
    [PrismProperty]
    private bool _isInitializing;

    /// <summary>
    /// Set by pull to refresh. Every completed load clears it, whichever call started that load.
    /// </summary>
    [PrismProperty]
    private bool _pullToRefreshLoading;

    /// <summary>
    /// True when the "shared with me" list has at least one entry. It is recomputed on every load,
    /// as is its twin for "shared with others".
    /// </summary>
    [PrismProperty]
    private bool _showSharedWithMe;

    [PrismProperty]
    private ObservableCollection<SharedAccessModel> _accessesSharedWithMe;

    [PrismProperty]
    private bool _showSharedWithOthers;

    [PrismProperty]
    private ObservableCollection<SharedAccessModel> _accessesSharedWithOthers;

    /// <summary>
    /// Replaced at the start of every load. DeleteMeFromSharedAccessCommandHandler compares against
    /// it, so it is null until a first load has fetched the user.
    /// </summary>
    private RegisteredUserModel _registeredUser;

    public AccessSharingPageViewModel(ITaskManager taskManager,
        INavigationService navigationService,
        IAccessSharingService accessSharingService,
        IDatabaseService databaseService,
        IUserRegistrationService userRegistrationService,
        IAlertService alertService,
        IEventAggregator eventAggregator)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _accessSharingService = accessSharingService;
        _databaseService = databaseService;
        _userRegistrationService = userRegistrationService;
        _alertService = alertService;
        _eventAggregator = eventAggregator;

        // The page starts in its loading state, and both lists start empty so the bindings have a
        // collection before the first load replaces them.
        _isInitializing = true;
        _accessesSharedWithMe = new ObservableCollection<SharedAccessModel>();
        _accessesSharedWithOthers = new ObservableCollection<SharedAccessModel>();
    }

    public void Initialize(INavigationParameters parameters)
    {
        // Runs on the thread pool without being awaited, so navigation is not held up. Only this
        // first load and pull to refresh ask the server.
        Task.Run(() => LoadSharedAccesses(true));
    }

    public void OnAppearing()
    {
        // Subscribed on every appearance and removed again in OnDisappearing, so the handlers run
        // only while this page is shown.
        _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Subscribe(AccessShareUpdatedEventHandler);
        _eventAggregator.GetEvent<AccessShareNewCreatedEvent>().Subscribe(AccessShareNewCreatedEventHandler);

        // Changes saved on the pages opened from here are read back from the local copy.
        if (!IsInitializing)
        {
            Task.Run(() => LoadSharedAccesses(false));
        }
    }

    public void OnDisappearing()
    {
        _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Unsubscribe(AccessShareUpdatedEventHandler);
        _eventAggregator.GetEvent<AccessShareNewCreatedEvent>().Unsubscribe(AccessShareNewCreatedEventHandler);
    }

    private void AccessShareUpdatedEventHandler()
    {
        // An updated share is reread from the local copy, not fetched from the server.
        Task.Run(() => LoadSharedAccesses(false));
    }

    private async void AccessShareNewCreatedEventHandler()
    {
        // The add/edit page publishes this event after going back, so this page has already
        // resubscribed in OnAppearing by then. Because the method is async void, the publisher
        // does not wait for the message.
        await _accessSharingService.GenerateWelcomeMessage();
    }

    /// <summary>
    /// Shares owned by the registered user go to "shared with others", the rest to "shared with
    /// me". The server copy is fetched first when asked; without it the local copy is read.
    /// </summary>
    private async Task LoadSharedAccesses(bool fromServer)
    {
        _registeredUser = await _userRegistrationService.GetUserAsync();
        // If fromServer is false, the left side is null and the database is read. If fromServer is
        // true but the server call returns null, the database is read as well.
        List<SharedAccessModel> sharedAccesses = (fromServer ? await _accessSharingService.GetSharedAccesses() : null)
            ?? await _databaseService.GetSharedAccessesAsync();

        foreach (SharedAccessModel sharedAccess in sharedAccesses)
        {
            // Compared by Number. A share whose Owner or Owner.User is null counts as not owned,
            // unless the registered user's number is also null.
            bool isOwner = sharedAccess.Owner?.User?.Number == _registeredUser.Number;
            SharedAccessUserModel me = sharedAccess.Users?.FirstOrDefault(x => x.User?.Number == _registeredUser.Number);

            // False when the user is not among the share's Users or has not accepted.
            // CurrentTriggerCount below is null in the same cases.
            sharedAccess.AcceptedByMe = me?.Accepted ?? false;
            // A null AccessRevoked counts as not revoked, so editing stays available. Revoked
            // shares show no edit options even to their owner.
            sharedAccess.ShowEditOptions = isOwner && sharedAccess.AccessRevoked != true;
            sharedAccess.CurrentTriggerCount = me?.CurrentTriggerCount;
        }

        // Both filters use the same owner test as isOwner, so each share lands in exactly one of
        // the two lists.
        List<SharedAccessModel> sharedWithMe = sharedAccesses.Where(x => x.Owner?.User?.Number != _registeredUser.Number).ToList();
        List<SharedAccessModel> sharedWithOthers = sharedAccesses.Where(x => x.Owner?.User?.Number == _registeredUser.Number).ToList();

        // Whole new collections are assigned instead of being cleared and refilled, and this
        // happens on the main thread because the properties are bound.
        _taskManager.InvokeOnMainThread(() =>
        {
            AccessesSharedWithMe = new ObservableCollection<SharedAccessModel>(sharedWithMe);
            AccessesSharedWithOthers = new ObservableCollection<SharedAccessModel>(sharedWithOthers);
            ShowSharedWithMe = sharedWithMe.Any();
            ShowSharedWithOthers = sharedWithOthers.Any();
            PullToRefreshLoading = false;
            IsInitializing = false;
        });
    }

    [PrismCommand]
    private void RefreshSharedWithMeCommandHandler()
    {
        // The spinner stays on until the load finishes and clears it on the main thread.
        PullToRefreshLoading = true;
        Task.Run(() => LoadSharedAccesses(true));
    }

    [PrismTapLockCommand]
    private async Task AddSharedAccessCommandHandler()
    {
        // Only devices that are not already shared are offered. The chosen one is passed to
        // DeviceSelectedHandler.
        List<OperatorModel> devices = await _databaseService.GetNonSharedOperatorsAsync();

        _taskManager.InvokeOnMainThread(() =>
        {
            _alertService.SelectDevicePopup(devices, DeviceSelectedHandler);
        });
    }

    private void DeviceSelectedHandler(OperatorModel device)
    {
        Task.Run(async () =>
        {
            // If the permission check fails, nothing is navigated to.
            if (!await _accessSharingService.CheckPermissionToShareAccess(device))
            {
                return;
            }

            // PassOnSelection with a target page makes the action selection page hand the picked
            // actions on to AddEditSharedAccessPage. That page reads them in Initialize as a new
            // share.
            NavigationParameters parameters = new()
            {
                { "ActionStatusSelectionPageNavigationModel", new ActionStatusSelectionNavigationModel
                    {
                        DeviceGuid = device.Uuid,
                        PageMode = ActionStatusSelectionPageModeEnum.PassOnSelection,
                        PassOnSelectionTargetUri = "AddEditSharedAccessPage"
                    }
                }
            };

            _taskManager.InvokeOnMainThread(async () =>
            {
                await _navigationService.NavigateAsync("ActionStatusSelectionPage", parameters);
            });
        });
    }

    [PrismTapLockCommand]
    private async Task AcceptSharedAccessTappedCommandHandler(SharedAccessModel sharedAccess)
    {
        // The list is not reloaded here. It changes only when an update event arrives or the page
        // reappears.
        await _accessSharingService.AcceptAccessShare(sharedAccess);
    }

    /// <summary>
    /// Rejecting a pending share and deleting an accepted one both take the registered user off
    /// the share.
    /// </summary>
    [PrismTapLockCommand]
    private async Task DeleteMeFromSharedAccessCommandHandler(SharedAccessModel sharedAccess)
    {
        // Finds the registered user's own entry by Number. If the user is not on the share,
        // nothing is sent.
        SharedAccessUserModel me = sharedAccess.Users.FirstOrDefault(x => x.User.Number == _registeredUser.Number);

        if (me is null)
        {
            return;
        }

        await _accessSharingService.DeleteMyUserFromSharedAccess(sharedAccess, me);
    }

    [PrismTapLockCommand]
    private async Task EditSharedAccessCommandHandler(SharedAccessModel sharedAccess)
    {
        await NavigateToAddEditSharedAccessPage(sharedAccess, false);
    }

    [PrismTapLockCommand]
    private async Task ViewSharedAccessCommandHandler(SharedAccessModel sharedAccess)
    {
        await NavigateToAddEditSharedAccessPage(sharedAccess, true);
    }

    /// <summary>
    /// Passes the list item itself. The edit page builds a new model when it saves, so the item
    /// here changes only through later reloads.
    /// </summary>
    private async Task NavigateToAddEditSharedAccessPage(SharedAccessModel sharedAccess, bool isViewOnly)
    {
        NavigationParameters parameters = new()
        {
            { "AddEditSharedAccessNavigationModel", new AddEditSharedAccessNavigationModel
                {
                    SharedAccess = sharedAccess,
                    IsViewOnly = isViewOnly
                }
            }
        };

        await _navigationService.NavigateAsync("AddEditSharedAccessPage", parameters);
    }

    [PrismTapLockCommand]
    private async Task SendWelcomeMessageTappedCommandHandler(SharedAccessModel sharedAccess)
    {
        // Makes the same call as the handler for a newly created share.
        await _accessSharingService.GenerateWelcomeMessage();
    }

    [PrismTapLockCommand]
    private async Task AccessLogsCommandHandler(SharedAccessModel sharedAccess)
    {
        NavigationParameters parameters = new()
        {
            { "AccessLogsPageNavigationModel", new AccessLogsPageNavigationModel { SharedAccess = sharedAccess } }
        };

        await _navigationService.NavigateAsync("AccessLogsPage", parameters);
    }

    [PrismTapLockCommand]
    private async Task RevokeSharedAccessCommandHandler(SharedAccessModel sharedAccess)
    {
        // The flag chooses the direction: true revokes, and the reinstate handler below passes
        // false.
        await _accessSharingService.RevokeOrReinstateSharedAccess(sharedAccess, true);
    }

    [PrismTapLockCommand]
    private async Task ReinstateSharedAccessCommandHandler(SharedAccessModel sharedAccess)
    {
        await _accessSharingService.RevokeOrReinstateSharedAccess(sharedAccess, false);
    }

    [PrismTapLockCommand]
    private async Task DeleteSharedAccessCommandHandler(SharedAccessModel sharedAccess)
    {
        // Deletion goes by the share's Guid alone.
        await _accessSharingService.DeleteSharedAccess(sharedAccess.Guid);
    }
}
