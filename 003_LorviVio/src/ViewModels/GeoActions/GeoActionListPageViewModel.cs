/*
 * Drives a page that lists stored geo actions, which are geofence models, and lets the user add,
 * edit, delete, check the status of, or send a test notification for one. Each time the page is
 * navigated to, the whole list is reloaded from the database service on a background task, and the
 * bound collection and flags are then replaced on the main thread. Each user command except the
 * test notification goes through a wrapper that sets a page-wide tap flag, so only one of them
 * runs at a time. Each wrapper also runs its handler inside that command's own TapLock on the
 * dispatcher. Slow work such as database reads runs on background tasks, and every UI change or
 * navigation is sent back through the task manager's main-thread helpers.
 */
using Microsoft.Maui.ApplicationModel;
using LorviVio.Database;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Shiny;
using Shiny.Notifications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BoilerplateGenerator;
using CommunityToolkit.Maui.Alerts;
using LorviVio.Helpers;
using LorviVio.Models.GeoFences;

namespace LorviVio.ViewModels.GeoActions
{
    internal class GeoActionListPageViewModel : BindableBase, IInitialize, INavigationAware, INavigatedAware
    {
        // Dependency Injection
        readonly ITaskManager _taskManager;
        readonly IDatabaseService _databaseService;
        readonly INavigationService _navigationService;
        readonly IGeoActionService _geoActionService;
        readonly IAlertService _alertService;
        readonly INotificationManager _notificationManager;
        readonly ICustomToastService _toastService;
        readonly IPermissionService _permissionService;
        readonly ILoggerService _loggerService;

        [PrismProperty] private bool _isInitializing;
        [PrismProperty] private bool _noGeoActions;
        [PrismProperty] private ObservableCollection<GeoFenceModel> _geoActions;

        /// <summary>
        /// Lazily created by SendGeoActionTestNotificationCommand and, unlike the other commands,
        /// not guarded by a TapLock or the page tap flag, so each tap sends again.
        /// </summary>
        private DelegateCommand<Guid?> _SendGeoActionTestNotificationCommand;

        /// <summary>
        /// Shared by all five tap-locked wrappers: while any one command's dispatched work is
        /// running, taps on every other wrapped command are ignored.
        /// </summary>
        bool _isPageTapLocked = false;

        [PrismProperty] private TapLock _addGeoActionCommandTapLock;
        DelegateCommand _addGeoActionCommand;

        [PrismProperty] private TapLock _editGeoActionCommandTapLock;
        DelegateCommand<Guid?> _editGeoActionCommand;

        [PrismProperty] private TapLock _getGeoActionStatusCommandTapLock;
        DelegateCommand<Guid?> _getGeoActionStatusCommand;

        [PrismProperty] private TapLock _deleteGeoActionCommandTapLock;
        DelegateCommand<Guid?> _deleteGeoActionCommand;

        [PrismProperty] private TapLock _tipsTappedCommandTapLock;
        DelegateCommand _tipsTappedCommand;

        public GeoActionListPageViewModel(ITaskManager taskManager,
                                          IDatabaseService databaseService,
                                          INavigationService navigationService,
                                          IGeoActionService geoActionService,
                                          IAlertService alertService,
                                          INotificationManager notificationManager,
                                          ICustomToastService toastService,
                                          IPermissionService permissionService,
                                          ILoggerService loggerService)
        {
            _taskManager = taskManager;
            _databaseService = databaseService;
            _navigationService = navigationService;
            _geoActionService = geoActionService;
            _alertService = alertService;
            _notificationManager = notificationManager;
            _toastService = toastService;
            _permissionService = permissionService;
            _loggerService = loggerService;

            // Starts in the loading, empty state; GetGeoActions clears IsInitializing and
            // recomputes NoGeoActions once the first load succeeds.
            _isInitializing = true;
            _noGeoActions = true;
            _geoActions = new ObservableCollection<GeoFenceModel>();

            _addGeoActionCommandTapLock = new TapLock();
            _editGeoActionCommandTapLock = new TapLock();
            _getGeoActionStatusCommandTapLock = new TapLock();
            _deleteGeoActionCommandTapLock = new TapLock();
            _tipsTappedCommandTapLock = new TapLock();
        }


        public void Initialize(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Started without awaiting so navigation is not held up; because it runs on every
            // arrival, coming back from the add/edit page shows the updated list.
            Task.Run(GetGeoActions);
        }

        #region Commands

        [PrismTapLockCommand]
        private async Task AddGeoActionCommandHandler()
            => await _navigationService.NavigateAsync(nameof(Views.GeoActions.AddEditGeoActionPage));

        [PrismTapLockCommand]
        private async Task EditGeoActionCommandHandler(Guid? identifier)
        {
            // A null identifier from the binding is ignored.
            if (identifier == null) { return; }

            // The database read happens off the UI thread; only the navigation below is sent back
            // to the main thread.
            await Task.Run(async () =>
            {
                var modelToEdit = await _databaseService.GetGeoFenceAsync(identifier.Value);
                var parameters = new NavigationParameters
                {
                    { "AddEditGeoActionNavigationModel", new AddEditGeoActionNavigationModel
                    {
                        GeoActionModel = modelToEdit
                    } } 
                };

                _taskManager.InvokeOnMainThread(async () => await _navigationService.NavigateAsync(nameof(Views.GeoActions.AddEditGeoActionPage), parameters));
            });

        }

        [PrismCommand]
        private void SendGeoActionTestNotificationCommandHandler(Guid? identifier)
        {
            if (identifier == null) { return; }

            try
            {
                // Looks the model up in the list already loaded in memory, not in the database, so
                // it uses the state from the last GetGeoActions.
                var model = GeoActions.FirstOrDefault(x => x.Identifier == identifier.Value);

                if (model == null) { return; }

                // A geo action with no triggers has nothing to offer in the message, so no
                // notification is built.
                if (model?.GeoFenceTriggers?.FirstOrDefault() == null) { return; }

                // The whole model is serialized to JSON and carried in the payload under this key,
                // so the notification holds a full copy of the geo action.
                var payload = new Dictionary<string, string>
                {
                        { "GeoFencePayload", JsonConvert.SerializeObject(model) }
                };
                

                // The title adds the entered or exited text depending on NotifyOnEntry. The
                // message names the first trigger, with an empty name passed to Translate if it is
                // missing. 300000 ms is a five-minute timeout.
                var notification = new AndroidNotification
                {
                    Title = $"{model.GeoFenceName} {(model.NotifyOnEntry ? LanguageResource.GeoActionEnteredState : LanguageResource.GeoActionExitedState)}",
                    Message = $"{LanguageResource.GeoActionPerform}: {(model.GeoFenceTriggers?.FirstOrDefault()?.TriggerName ?? "").Translate()}?",
                    Payload = payload,
                    Channel = "com.velnevel.dranonoremote.geofencev2",
                    SetTimeoutAfterMilliseconds = 300000,
                    AutoCancel = true
                };

                

                _taskManager.InvokeOnMainThread(async () =>
                {
                    // Permission is requested on the main thread before sending; if access is
                    // anything other than Available, nothing is sent and the user is not told.
                    var access = await _notificationManager.RequestAccess();
                    if (access != AccessState.Available)
                    {
                        return;
                    }
                    // The notification uses this channel id, so the channel must already be
                    // registered; sending is skipped by throwing when it is missing.
                    var channel = _notificationManager.GetChannel("com.velnevel.dranonoremote.geofencev2");
                    if (channel == null)
                        throw new Exception("Channel does not exist");
                    await _notificationManager.Send(notification);
                });
            }
            catch(Exception ex)
            {
                // Catches failures while the model is found and the notification is built; the
                // main-thread lambda above runs after this try block has already exited.
                _loggerService.LogException("GeoActionListPageViewModel.SendGeoActionTestNotificationCommandHandler", ex);
            }
        }

        [PrismTapLockCommand]
        private async Task GetGeoActionStatusCommandHandler(Guid? identifier)
        {
            try
            {
                // Asks for when-in-use location permission on each tap; Limited is accepted the
                // same as Granted.
                var locationStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                if (locationStatus == PermissionStatus.Granted || locationStatus == PermissionStatus.Limited)
                {
                    // Comparing against the nullable identifier means a null identifier matches no
                    // item and the handler returns below.
                    var geoAction = GeoActions.FirstOrDefault(a => a.Identifier == identifier);

                    if (geoAction == default(GeoFenceModel)) { return; }

                    var geoFenceStateString = await _geoActionService.GetGeoActionStatus(geoAction);  

                    // Shows the status text from the geo action service as a long toast, prefixed
                    // with the geofence name.
                    _taskManager.InvokeOnMainThread(() => _toastService.Long($"{geoAction.GeoFenceName}: {geoFenceStateString}"));
                }
                else
                {
                    // Awaited so the alert has been dismissed before the app settings screen is
                    // opened for the user to grant location access.
                    await _taskManager.InvokeOnMainThreadAsync(async () =>
                    {
                        await _alertService.DisplayAlert(LanguageResource.LocationPermissionRequired,
                                                                        LanguageResource.LocationPermissionRequiredPopupDesc,
                                                                        LanguageResource.Ok);

                        _permissionService.ShowAppDetailSettings();
                    });
                }
            }
            catch (TimeoutException)
            {
                
                // A timeout is shown to the user as a toast instead of being logged like other
                // exceptions.
                _taskManager.InvokeOnMainThread(() => _toastService.Long(LanguageResource.TimedOut));
                return;
            }
            catch (Exception ex)
            {
                _loggerService.LogException("GeoActionListPageViewModel.GetGeoActionStatusCommandHandler", ex);
            }
        }

        [PrismTapLockCommand]
        private async Task DeleteGeoActionCommandHandler(Guid? groupIdentifier)
        {
            // Deletion needs a group identifier and the user's confirmation; cancelling the dialog
            // leaves everything unchanged.
            if (groupIdentifier == null) { return; }

            var userConfirmation = await _alertService.DisplayAlert(LanguageResource.DeleteGeoActionPopupTitle,
                                                                    LanguageResource.DeleteGeoActionPopupDescription,
                                                                    LanguageResource.Delete,
                                                                    LanguageResource.Cancel);

            if (!userConfirmation) { return; }

            // Delete runs before the reload and both are awaited in order, so the refreshed list
            // no longer has the removed item.
            await Task.Run(async () =>
            {
                await _geoActionService.DeleteGeoActionAsync(groupIdentifier.Value);
                await GetGeoActions();
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        private async Task GetGeoActions()
        {
            try
            {
                // Any failure here is only logged, and the previous collection and flags stay as
                // they were; after a failed first load IsInitializing stays true.
                var geoActions = await _databaseService.GetAllGeoFencesAsync();

                _taskManager.InvokeOnMainThread(() =>
                {
                    // The collection is replaced rather than cleared and refilled, so bindings get
                    // one GeoActions change notification; e.g. an empty result sets NoGeoActions
                    // to true.
                    GeoActions = new ObservableCollection<GeoFenceModel>(geoActions);
                    NoGeoActions = GeoActions.Count == 0;

                    IsInitializing = false;
                });
            }
            catch(Exception ex)
            {
                _loggerService.LogException("GeoActionListPageViewModel.GetGeoActions", ex);
            }
        }

        [PrismTapLockCommand]
        public async Task TipsTappedCommandHandler()
            => await _navigationService.NavigateAsync(nameof(Views.GeoActions.GeoActionTipsPage));




        #endregion

        #region -- Public properties --

        /// <summary>
        /// Plain lazily created command with no TapLock wrapper.
        /// </summary>
        public DelegateCommand<Guid?> SendGeoActionTestNotificationCommand =>
            _SendGeoActionTestNotificationCommand ??= new DelegateCommand<Guid?>(SendGeoActionTestNotificationCommandHandler);


        /// <summary>
        /// Like the other bindable properties, SetProperty only raises PropertyChanged when the
        /// value actually changes.
        /// </summary>
        public bool IsInitializing
        {
            get { return _isInitializing; }
            set { SetProperty(ref _isInitializing, value); }
        }

        public bool NoGeoActions
        {
            get { return _noGeoActions; }
            set { SetProperty(ref _noGeoActions, value); }
        }

        /// <summary>
        /// Replaced as a whole by GetGeoActions; code that holds the old instance will not see
        /// later reloads.
        /// </summary>
        public ObservableCollection<GeoFenceModel> GeoActions
        {
            get => _geoActions;
            set { SetProperty(ref _geoActions, value); }
        }



        public TapLock AddGeoActionCommandTapLock
        {
            get { return _addGeoActionCommandTapLock; }
            set { SetProperty(ref _addGeoActionCommandTapLock, value); }
        }
        public DelegateCommand AddGeoActionCommand =>
            _addGeoActionCommand ?? (_addGeoActionCommand = new DelegateCommand(AddGeoActionCommandHandlerTapLock));
        /// <summary>
        /// Same pattern as the other wrappers: ignore the tap if any wrapped command is running,
        /// set the flag, then queue the handler on the UI dispatcher and return at once.
        /// </summary>
        private void AddGeoActionCommandHandlerTapLock()
        {
            if (_isPageTapLocked) { return; }
            _isPageTapLocked = true;

            Application.Current.Dispatcher.Dispatch(async () =>
            {
                try
                {
                    // The handler runs inside this command's own TapLock as well as under the
                    // page-wide flag.
                    await AddGeoActionCommandTapLock.RunAsync(async () => await AddGeoActionCommandHandler());
                }
                finally
                {
                    // Cleared in finally so a handler that throws does not leave every command on
                    // the page blocked.
                    _isPageTapLocked = false;
                }
            });
        }

        public TapLock EditGeoActionCommandTapLock
        {
            get { return _editGeoActionCommandTapLock; }
            set { SetProperty(ref _editGeoActionCommandTapLock, value); }
        }
        public DelegateCommand<Guid?> EditGeoActionCommand =>
            _editGeoActionCommand ?? (_editGeoActionCommand = new DelegateCommand<Guid?>(EditGeoActionCommandHandlerTapLock));
        /// <summary>
        /// Passes the bound identifier through unchanged; EditGeoActionCommandHandler handles the
        /// null check.
        /// </summary>
        private void EditGeoActionCommandHandlerTapLock(Guid? identifier)
        {
            if (_isPageTapLocked) { return; }
            _isPageTapLocked = true;

            Application.Current.Dispatcher.Dispatch(async () =>
            {
                try
                {
                    // The page flag stays set until the background read finishes, but the
                    // navigation that handler queues on the main thread is not awaited here.
                    await EditGeoActionCommandTapLock.RunAsync(async () => await EditGeoActionCommandHandler(identifier));
                }
                finally
                {
                    _isPageTapLocked = false;
                }
            });
        }

        public TapLock GetGeoActionStatusCommandTapLock
        {
            get { return _getGeoActionStatusCommandTapLock; }
            set { SetProperty(ref _getGeoActionStatusCommandTapLock, value); }
        }
        public DelegateCommand<Guid?> GetGeoActionStatusCommand =>
            _getGeoActionStatusCommand ?? (_getGeoActionStatusCommand = new DelegateCommand<Guid?>(GetGeoActionStatusCommandHandlerTapLock));
        /// <summary>
        /// Guards the status check; the flag stays set until the permission prompt, alert or status
        /// lookup has finished.
        /// </summary>
        private void GetGeoActionStatusCommandHandlerTapLock(Guid? identifier)
        {
            if (_isPageTapLocked) { return; }
            _isPageTapLocked = true;

            Application.Current.Dispatcher.Dispatch(async () =>
            {
                try
                {
                    // Exceptions are handled inside GetGeoActionStatusCommandHandler itself, so
                    // this awaits only that flow before the flag is cleared.
                    await GetGeoActionStatusCommandTapLock.RunAsync(async () => await GetGeoActionStatusCommandHandler(identifier));
                }
                finally
                {
                    _isPageTapLocked = false;
                }
            });
        }

        public TapLock DeleteGeoActionCommandTapLock
        {
            get { return _deleteGeoActionCommandTapLock; }
            set { SetProperty(ref _deleteGeoActionCommandTapLock, value); }
        }
        public DelegateCommand<Guid?> DeleteGeoActionCommand =>
            _deleteGeoActionCommand ?? (_deleteGeoActionCommand = new DelegateCommand<Guid?>(DeleteGeoActionCommandHandlerTapLock));
        /// <summary>
        /// Guards deletion; because the flag is held until the confirmation dialog, delete and
        /// reload complete, no other wrapped command can start during a delete.
        /// </summary>
        private void DeleteGeoActionCommandHandlerTapLock(Guid? groupIdentifier)
        {
            if (_isPageTapLocked) { return; }
            _isPageTapLocked = true;

            Application.Current.Dispatcher.Dispatch(async () =>
            {
                try
                {
                    // Anything thrown by the delete or the reload comes out here and is not
                    // logged, but finally still clears the page flag.
                    await DeleteGeoActionCommandTapLock.RunAsync(async () => await DeleteGeoActionCommandHandler(groupIdentifier));
                }
                finally
                {
                    _isPageTapLocked = false;
                }
            });
        }

        public TapLock TipsTappedCommandTapLock
        {
            get { return _tipsTappedCommandTapLock; }
            set { SetProperty(ref _tipsTappedCommandTapLock, value); }
        }
        public DelegateCommand TipsTappedCommand =>
            _tipsTappedCommand ?? (_tipsTappedCommand = new DelegateCommand(TipsTappedCommandHandlerTapLock));
        /// <summary>
        /// Same pattern as the other wrappers, used for opening the tips page.
        /// </summary>
        private void TipsTappedCommandHandlerTapLock()
        {
            if (_isPageTapLocked) { return; }
            _isPageTapLocked = true;

            Application.Current.Dispatcher.Dispatch(async () =>
            {
                try
                {
                    // Navigation to the tips page is awaited, so the flag is held until
                    // NavigateAsync returns.
                    await TipsTappedCommandTapLock.RunAsync(async () => await TipsTappedCommandHandler());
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
