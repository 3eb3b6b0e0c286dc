/*
 * Backs the favorites tab: it loads favorite activations from the local database into the bound
 * Favorites collection, keeps their status text, colours and offline flags current from
 * event-aggregator events, and sends an activation when a favorite is tapped. OnNavigatedTo starts
 * the load, creates the one-second double-tap timer and reads the settings, then subscribes six
 * handlers that RootChangedEventHandler removes again. Taps go through ExecuteAction, which shares
 * the _actionInProgress flag and the double-tap fields with DoubleTapPassed,
 * DoubleTapTimerCallback and ResetDoubleTap, and moves each favorite's State between Pending,
 * Success, Failed, Cancelling and Idle. The add, reorder and remove commands each run behind their
 * own TapLock plus one shared page lock.
 */
#nullable disable
using BoilerplateGenerator;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Enums.Activations;
using LorviVio.Enums.Security;
using LorviVio.Events;
using LorviVio.Events.Gsm;
using LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using LorviVio.Utilities;
using LorviVio.Utilities.Extensions;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Navigation.Regions;
using Shiny.Notifications;
using Syncfusion.Maui.ListView;
using System.Collections.ObjectModel;
using TimeSpan = System.TimeSpan;
namespace LorviVio.ViewModels.HomePage.Favorites;
/// <summary>
/// With KeepAlive false the region does not keep this view model alive, so each visit to the tab
/// goes through OnNavigatedTo again and subscribes the event handlers afresh.
/// </summary>
[RegionMemberLifetime(KeepAlive = false)]
internal class FavoritesTabViewModel : BindableBase, IRegionAware
{
	private readonly ITaskManager _taskManager;

	private readonly IDatabaseService _database;

	private readonly IEventAggregator _eventAggregator;

	private readonly IGsmService _gsmService;

	private readonly IActivationService _activationService;

	private readonly IUserRemoteService _userRemoteService;

	private readonly IAlertService _alertService;

	private readonly ICustomToastService _toastService;

	private readonly INavigationService _navigationService;

	private readonly IUserAuthenticationService _userAuthenticationService;

	private readonly IHapticFeedback _hapticFeedback;

	[PrismProperty]
	private bool _isInitializing = true;

	[PrismProperty]
	private ObservableCollection<ActivationModel> _favorites = new ObservableCollection<ActivationModel>();

	[PrismProperty]
	private bool _noFavoritesAdded = true;

	[PrismProperty]
	private bool _showMoreOptions;

	/// <summary>
	/// Never assigned after this initializer, so the colour mapper in IoStatusUpdateEventHandler
	/// always receives true; it is separate from the HighContrastModeActivated setting copied onto
	/// each favorite in GetFavorites.
	/// </summary>
	private readonly bool _highContrastModeActivated = true;

	/// <summary>
	/// Set while ExecuteAction is sending and cleared in its finally block or by the cancel path's
	/// delayed reset; a second tap while it is set only shows the ActionInProgress toast.
	/// </summary>
	private bool _actionInProgress;

	/// <summary>
	/// Filled asynchronously in OnNavigatedTo and FavoritesUpdatedEventHandler and replaced by
	/// SettingsChangedEventHandler; readers use null-conditional access because it can still be
	/// null right after navigation.
	/// </summary>
	private SettingsModel _settings;

	[PrismProperty]
	private ActionStatusFrameLayoutEnum _actionStatusFrameLayoutSetting;

	[PrismProperty]
	private ControlTemplate _actionStatusFrameLayoutControlTemplate = new ControlTemplate();

	/// <summary>
	/// Created with autoStart false in OnNavigatedTo; DoubleTapPassed restarts it on each first
	/// tap, and if it fires before a second tap DoubleTapTimerCallback clears the pending double
	/// tap.
	/// </summary>
	private TimerWithCancellation _doubleTapTimer;

	private bool _firstTapDetected;

	/// <summary>
	/// Holds the TriggerId of the first tap for non-GSM favorites and the IoNumber for GSM ones; -1
	/// means no first tap is pending.
	/// </summary>
	private int _doubleTapPreviousTriggerId = -1;

	private Guid _doubleTapDeviceGuid = Guid.Empty;

	/// <summary>
	/// Remembers which id kind _doubleTapPreviousTriggerId holds, so DoubleTapTimerCallback
	/// compares against IoNumber or TriggerId accordingly.
	/// </summary>
	private bool _doubleTapPreviousIsGsmDevice;

	private DelegateCommand<ItemTappedEventArgs> _ActionTappedCommand;

	private DelegateCommand<ItemDoubleTappedEventArgs> _ActionDoubleTappedCommand;

	private DelegateCommand _MoreTappedCommand;

	/// <summary>
	/// Shared by all three tap-lock wrappers, so while any one of the add, reorder or remove
	/// commands is running the other two are ignored as well.
	/// </summary>
	private bool _isPageTapLocked;

	private TapLock _addFavoriteCommandTapLock = new TapLock();

	private DelegateCommand _addFavoriteCommand;

	private TapLock _reorderFavoritesTappedCommandTapLock = new TapLock();

	private DelegateCommand _reorderFavoritesTappedCommand;

	private TapLock _removeFavoritesTappedCommandTapLock = new TapLock();

	private DelegateCommand _removeFavoritesTappedCommand;

	public DelegateCommand<ItemTappedEventArgs> ActionTappedCommand => _ActionTappedCommand ?? (_ActionTappedCommand = new DelegateCommand<ItemTappedEventArgs>(ActionTappedCommandHandler));

	public DelegateCommand<ItemDoubleTappedEventArgs> ActionDoubleTappedCommand => _ActionDoubleTappedCommand ?? (_ActionDoubleTappedCommand = new DelegateCommand<ItemDoubleTappedEventArgs>(ActionDoubleTappedCommandHandler));

	public DelegateCommand MoreTappedCommand => _MoreTappedCommand ?? (_MoreTappedCommand = new DelegateCommand(MoreTappedCommandHandler));

	public bool IsInitializing
	{
		get
		{
			return _isInitializing;
		}
		set
		{
			SetProperty(ref _isInitializing, value, "IsInitializing");
		}
	}

	public ObservableCollection<ActivationModel> Favorites
	{
		get
		{
			return _favorites;
		}
		set
		{
			SetProperty(ref _favorites, value, "Favorites");
		}
	}

	public bool NoFavoritesAdded
	{
		get
		{
			return _noFavoritesAdded;
		}
		set
		{
			SetProperty(ref _noFavoritesAdded, value, "NoFavoritesAdded");
		}
	}

	public bool ShowMoreOptions
	{
		get
		{
			return _showMoreOptions;
		}
		set
		{
			SetProperty(ref _showMoreOptions, value, "ShowMoreOptions");
		}
	}

	public ActionStatusFrameLayoutEnum ActionStatusFrameLayoutSetting
	{
		get
		{
			return _actionStatusFrameLayoutSetting;
		}
		set
		{
			SetProperty(ref _actionStatusFrameLayoutSetting, value, "ActionStatusFrameLayoutSetting");
		}
	}

	public ControlTemplate ActionStatusFrameLayoutControlTemplate
	{
		get
		{
			return _actionStatusFrameLayoutControlTemplate;
		}
		set
		{
			SetProperty(ref _actionStatusFrameLayoutControlTemplate, value, "ActionStatusFrameLayoutControlTemplate");
		}
	}

	public TapLock AddFavoriteCommandTapLock
	{
		get
		{
			return _addFavoriteCommandTapLock;
		}
		set
		{
			SetProperty(ref _addFavoriteCommandTapLock, value, "AddFavoriteCommandTapLock");
		}
	}

	public DelegateCommand AddFavoriteCommand => _addFavoriteCommand ?? (_addFavoriteCommand = new DelegateCommand(AddFavoriteCommandHandlerTapLock));

	public TapLock ReorderFavoritesTappedCommandTapLock
	{
		get
		{
			return _reorderFavoritesTappedCommandTapLock;
		}
		set
		{
			SetProperty(ref _reorderFavoritesTappedCommandTapLock, value, "ReorderFavoritesTappedCommandTapLock");
		}
	}

	public DelegateCommand ReorderFavoritesTappedCommand => _reorderFavoritesTappedCommand ?? (_reorderFavoritesTappedCommand = new DelegateCommand(ReorderFavoritesTappedCommandHandlerTapLock));

	public TapLock RemoveFavoritesTappedCommandTapLock
	{
		get
		{
			return _removeFavoritesTappedCommandTapLock;
		}
		set
		{
			SetProperty(ref _removeFavoritesTappedCommandTapLock, value, "RemoveFavoritesTappedCommandTapLock");
		}
	}

	public DelegateCommand RemoveFavoritesTappedCommand => _removeFavoritesTappedCommand ?? (_removeFavoritesTappedCommand = new DelegateCommand(RemoveFavoritesTappedCommandHandlerTapLock));

	/// <summary>
	/// Only stores the injected services; loading, timer creation and event subscription wait until
	/// OnNavigatedTo.
	/// </summary>
	public FavoritesTabViewModel(ITaskManager taskManager, IDatabaseService database, IEventAggregator eventAggregator, IGsmService gsmService, IActivationService activationService, IUserRemoteService userRemoteService, IAlertService alertService, ICustomToastService toastService, INavigationService navigationService, IUserAuthenticationService userAuthenticationService, IHapticFeedback hapticFeedback)
	{
		_taskManager = taskManager;
		_database = database;
		_eventAggregator = eventAggregator;
		_gsmService = gsmService;
		_activationService = activationService;
		_userRemoteService = userRemoteService;
		_alertService = alertService;
		_toastService = toastService;
		_navigationService = navigationService;
		_userAuthenticationService = userAuthenticationService;
		_hapticFeedback = hapticFeedback;
	}

	public void OnNavigatedTo(NavigationContext navigationContext)
	{
		// The load runs on a thread-pool task so navigation is not held up; only the bound
		// properties are set back on the main thread.
		Task.Run(async delegate
		{
			// Not awaited, so the list load runs alongside the settings read below; on a first
			// visit _settings may still be null while favorites are mapped, in which case
			// HighContrastModeActivated falls back to false.
			GetFavorites();
			// One second is the window a second tap has in DoubleTapPassed before
			// DoubleTapTimerCallback gives up on the first tap.
			_doubleTapTimer = new TimerWithCancellation(TimeSpan.FromSeconds(1.0), DoubleTapTimerCallback, autoStart: false);
			_settings = await _database.GetSettingsAsync();
			_taskManager.InvokeOnMainThread(delegate
			{
				ActionStatusFrameLayoutSetting = _settings.SelectedActionStatusFrameLayout;
				// Compact selects the ActionStatusFrameCompactLayout resource; every other layout
				// value falls back to ActionStatusFrameComfortableLayout.
				ActionStatusFrameLayoutControlTemplate = ((ActionStatusFrameLayoutSetting == ActionStatusFrameLayoutEnum.Compact) ? ((ControlTemplate)Application.Current.Resources["ActionStatusFrameCompactLayout"]) : ((ControlTemplate)Application.Current.Resources["ActionStatusFrameComfortableLayout"]));
			});
		});
		// Subscriptions are added on every navigation here and removed only by
		// RootChangedEventHandler.
		_eventAggregator.GetEvent<FavoritesUpdatedEvent>().Subscribe(FavoritesUpdatedEventHandler);
		_eventAggregator.GetEvent<DevicesUpdatedEvent>().Subscribe(DevicesUpdatedEventHandler);
		_eventAggregator.GetEvent<IoStatusUpdateEvent>().Subscribe(IoStatusUpdateEventHandler);
		_eventAggregator.GetEvent<DeviceOfflineEvent>().Subscribe(DeviceOfflineEventHandler);
		_eventAggregator.GetEvent<SettingsChangedEvent>().Subscribe(SettingsChangedEventHandler);
		_eventAggregator.GetEvent<RootChangedEvent>().Subscribe(RootChangedEventHandler);
	}

	/// <summary>
	/// Unsubscribes all six handlers, including itself, so after a root change this instance stops
	/// reacting to events until OnNavigatedTo subscribes them again.
	/// </summary>
	private void RootChangedEventHandler()
	{
		_eventAggregator.GetEvent<FavoritesUpdatedEvent>().Unsubscribe(FavoritesUpdatedEventHandler);
		_eventAggregator.GetEvent<DevicesUpdatedEvent>().Unsubscribe(DevicesUpdatedEventHandler);
		_eventAggregator.GetEvent<IoStatusUpdateEvent>().Unsubscribe(IoStatusUpdateEventHandler);
		_eventAggregator.GetEvent<DeviceOfflineEvent>().Unsubscribe(DeviceOfflineEventHandler);
		_eventAggregator.GetEvent<SettingsChangedEvent>().Unsubscribe(SettingsChangedEventHandler);
		_eventAggregator.GetEvent<RootChangedEvent>().Unsubscribe(RootChangedEventHandler);
	}

	/// <summary>
	/// Only replaces the cached settings; the layout template and the high-contrast flags already
	/// on loaded favorites stay as they are until the next reload.
	/// </summary>
	private void SettingsChangedEventHandler(SettingsModel settings)
	{
		_settings = settings;
	}

	/// <summary>
	/// Returning true lets the region reuse this instance for any navigation request to the view.
	/// </summary>
	public bool IsNavigationTarget(NavigationContext navigationContext)
	{
		return true;
	}

	public void OnNavigatedFrom(NavigationContext navigationContext)
	{
	}

	/// <summary>
	/// Settings are read again before the reload so the high-contrast flag copied onto each
	/// favorite in GetFavorites uses current values.
	/// </summary>
	private void FavoritesUpdatedEventHandler()
	{
		Task.Run(async delegate
		{
			_settings = await _database.GetSettingsAsync();
			await GetFavorites();
		});
	}

	private void DevicesUpdatedEventHandler()
	{
		// Device changes rebuild the whole list from the database; ExecuteAction publishes this
		// event itself after updating a device configuration.
		Task.Run(GetFavorites);
	}

	/// <summary>
	/// Updates, in place, every favorite whose DeviceId matches the incoming status; property
	/// writes happen on the main thread because the items are bound to the list view.
	/// </summary>
	private void IoStatusUpdateEventHandler(LorviVio.Models.IoStateModel.Root ioStateModel)
	{
		using IEnumerator<ActivationModel> enumerator = _favorites.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ActivationModel actionOrStatus = enumerator.Current;
			if (actionOrStatus.DeviceId != ioStateModel.DeviceId)
			{
				continue;
			}
			// Offline mode follows the phone's own internet access, not the device, so a status
			// update still marks favorites offline when the phone has no internet.
			actionOrStatus.OfflineModeActivated = Connectivity.NetworkAccess != NetworkAccess.Internet;
			// Status favorites and the types with numeric values 4 and 5 also get a new icon from
			// the gate status mapper; other non-Action types take the branch below without an icon
			// change, and Action favorites are left untouched.
			if (actionOrStatus.Type == GsmActionTypeEnum.Status || (uint)(actionOrStatus.Type - 4) <= 1u)
			{
				_taskManager.InvokeOnMainThread(delegate
				{
					// IoNumber is one-based, so a favorite with IoNumber 1 reads IOList[0]; the
					// lookup runs inside the main-thread delegate, so an IoNumber past the list
					// length fails there, not in this loop.
					LorviVio.Models.IoStateModel.IOList ioState = ioStateModel.IOList[actionOrStatus.IoNumber - 1];
					actionOrStatus.IoStateDescription = IoStateToDescriptionMapper.Map(ioState.IOStateID, actionOrStatus.OnStateName, actionOrStatus.OffStateName);
					actionOrStatus.IoStateColor = IoStateIdToColorMapper.MapWithCustom(actionOrStatus, _highContrastModeActivated);
					actionOrStatus.IconUri = GsmGateStatusImageMapper.Map(actionOrStatus.IoStateDescription, actionOrStatus.Type, actionOrStatus.IconUri);
					actionOrStatus.StatusLabelColor = GsmStateDescriptionToStatusLabelColorMapper.Map(actionOrStatus);
				});
			}
			else if (actionOrStatus.Type != GsmActionTypeEnum.Action)
			{
				_taskManager.InvokeOnMainThread(delegate
				{
					LorviVio.Models.IoStateModel.IOList ioState = ioStateModel.IOList[actionOrStatus.IoNumber - 1];
					actionOrStatus.IoStateDescription = IoStateToDescriptionMapper.Map(ioState.IOStateID, actionOrStatus.OnStateName, actionOrStatus.OffStateName);
					actionOrStatus.IoStateColor = IoStateIdToColorMapper.MapWithCustom(actionOrStatus, _highContrastModeActivated);
					actionOrStatus.StatusLabelColor = GsmStateDescriptionToStatusLabelColorMapper.Map(actionOrStatus);
				});
			}
		}
	}

	/// <summary>
	/// Marks every favorite of the offline device as offline; any exception, for instance from the
	/// collection being replaced by GetFavorites during the loop, is swallowed.
	/// </summary>
	private void DeviceOfflineEventHandler(int deviceId)
	{
		try
		{
			foreach (ActivationModel actionOrStatus in _favorites.Where((ActivationModel x) => x.DeviceId == deviceId))
			{
				actionOrStatus.OfflineModeActivated = true;
				// Types with numeric value 0 or 1 keep their last description; all others show
				// Unknown in gray.
				if ((uint)actionOrStatus.Type > 1u)
				{
					_taskManager.InvokeOnMainThread(delegate
					{
						actionOrStatus.IoStateDescription = LanguageResource.Unknown;
						actionOrStatus.StatusLabelColor = Colors.Gray;
					});
				}
			}
		}
		catch (Exception)
		{
		}
	}

	[PrismCommand]
	public async void ActionTappedCommandHandler(ItemTappedEventArgs tappedItem)
	{
		// Single and double taps end in the same ExecuteAction call; whether one tap is enough is
		// decided there by the double-tap setting.
		if (tappedItem.DataItem is ActivationModel actionOrStatus)
		{
			await ExecuteAction(actionOrStatus);
		}
	}

	[PrismCommand]
	public async void ActionDoubleTappedCommandHandler(ItemDoubleTappedEventArgs doubleTappedItem)
	{
		if (doubleTappedItem.DataItem is ActivationModel actionOrStatus)
		{
			await ExecuteAction(actionOrStatus);
		}
	}

	/// <summary>
	/// Sends the activation for a tapped favorite and drives its State for the frame; status-only
	/// types are ignored. State ends as Success or Failed, shown for two seconds by the delayed
	/// reset in the finally block, or back at Idle.
	/// </summary>
	private async Task ExecuteAction(ActivationModel action)
	{
		// Status favorites and types with numeric values 4 and 5 only show state, so tapping them
		// does nothing, not even the haptic feedback below.
		if (action.Type == GsmActionTypeEnum.Status || (uint)(action.Type - 4) <= 1u)
		{
			return;
		}
		if (PlatformHardware.IsIos())
		{
			_hapticFeedback.Perform(HapticFeedbackType.LongPress);
		}
		else
		{
			Vibration.Vibrate(TimeSpan.FromMilliseconds(100.0));
		}
		// A tap on a non-GSM favorite that is still Pending cancels it instead of sending again;
		// after two seconds the frame is set Idle and the busy flag cleared without waiting for
		// any reply.
		if (action.State == ActionFrameState.Pending && action.ProductType != ProductsEnum.GSM)
		{
			action.State = ActionFrameState.Cancelling;
			_eventAggregator.GetEvent<CancelActionRequestEvent>().Publish();
			_taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromSeconds(2.0), delegate
			{
				_actionInProgress = false;
				action.State = ActionFrameState.Idle;
			});
			return;
		}
		// Checked after the cancel path on purpose, so a Pending action can still be cancelled
		// while _actionInProgress is set.
		if (_actionInProgress || action.State == ActionFrameState.Cancelling)
		{
			_toastService.Short(LanguageResource.ActionInProgress);
			return;
		}
		// With double-tap activation on, the first tap only arms the timer and this call returns;
		// the action is sent on the matching second tap.
		if (_settings?.AppRequiresDoubleTapActivations ?? false)
		{
			if (!DoubleTapPassed(action))
			{
				return;
			}
		}
		// Authentication runs before any state change, so a refused or cancelled prompt leaves the
		// favorite as it was.
		if ((await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.Action)).AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
		{
			return;
		}
		try
		{
			try
			{
				_actionInProgress = true;
				// Repeats the Pending check because State can change while awaiting
				// authentication; returning here still runs the finally block, which clears the
				// busy flag.
				if (action.State == ActionFrameState.Pending && action.ProductType != ProductsEnum.GSM)
				{
					action.State = ActionFrameState.Cancelling;
					_eventAggregator.GetEvent<CancelActionRequestEvent>().Publish();
					return;
				}
				if (action.ProductType == ProductsEnum.GSM)
				{
					action.State = ActionFrameState.Pending;
					// GSM favorites are sent by device id and IoNumber through the GSM service
					// instead of by operator and TriggerId.
					ActivationResponseEnum gsmActivationResponse = await _gsmService.SendActivation(action.DeviceId, action.IoNumber, action.IsDemoOperator);
					switch (gsmActivationResponse)
					{
					case ActivationResponseEnum.ACTIVATION_OK:
						action.State = ActionFrameState.Success;
						break;
					case ActivationResponseEnum.ACTIVATION_TIMEOUT:
					case ActivationResponseEnum.ACTIVATION_FAILED:
					case ActivationResponseEnum.ACTIVATION_TIME_BARRED:
					case ActivationResponseEnum.ACTIVATION_DEVICE_OFFLINE:
						action.State = ActionFrameState.Failed;
						break;
					// Any other response, including ACTIVATION_OK's neighbours not listed here,
					// resets the frame to Idle instead of marking success or failure.
					default:
						action.State = ActionFrameState.Idle;
						break;
					}
					Vibration.Vibrate(TimeSpan.FromMilliseconds(500.0));
					return;
				}
				// Non-GSM favorites need their operator record; if no operator matches
				// OperatorGuid nothing is sent and the finally block returns the frame to Idle.
				OperatorModel operatorModel = await _database.GetOperatorByGuidAsync(action.OperatorGuid);
				OperatorModel targetOperator;
				if ((targetOperator = operatorModel) != null)
				{
					// A non-empty connection state description is taken to mean the device is
					// busy, so the user is told the action is queued but it is still sent.
					if (!string.IsNullOrEmpty(action.OperatorConnectionStateDescription))
					{
						_alertService.DisplayAlert(LanguageResource.DeviceInUse, LanguageResource.ActionQueued, LanguageResource.Ok, "");
					}
					action.State = ActionFrameState.Pending;
					// The activation is awaited on a thread-pool task; code after it continues
					// without a main-thread switch.
					ActivationResponseEnum activationResponse = await Task.Run(async () => await _activationService.SendActivation(targetOperator, action.TriggerId));
					Vibration.Vibrate(TimeSpan.FromSeconds(0.5));
					if (activationResponse == ActivationResponseEnum.ACTIVATION_CONFIGURATION_MISMATCH)
					{
						// On a configuration mismatch the remote template is added again; a zero
						// connection event shows ConfigurationUpdated, any other value
						// ConfigurationNotUpdated.
						CONNECTION_EVENT connectionEvent = await _userRemoteService.AddUserRemoteTemplate(targetOperator);
						_toastService.Short((int)connectionEvent == 0 ? LanguageResource.ConfigurationUpdated : LanguageResource.ConfigurationNotUpdated);
						// Publishing this triggers this class's own DevicesUpdatedEventHandler,
						// which reloads the favorites list.
						_eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
						action.State = ActionFrameState.Idle;
					}
					if (activationResponse == ActivationResponseEnum.ACTIVATION_USER_NOT_AUTHENTICATED)
					{
						// An unauthenticated response sends the user to NoDevicesFoundPage flagged
						// as a not-registered device.
						NavigationParameters navigationParameters = new NavigationParameters
						{
							{
								"NoDevicesFoundNavigationModel",
								new NoDevicesFoundNavigationModel
								{
									DeviceNotRegistered = true
								}
							}
						};
						await _navigationService.NavigateAsync("NoDevicesFoundPage", navigationParameters);
						action.State = ActionFrameState.Idle;
					}
					// Only success returns early here; the mismatch and unauthenticated branches
					// above already set Idle and fall through to the failure check, which does not
					// match them.
					if (activationResponse == ActivationResponseEnum.ACTIVATION_OK)
					{
						action.State = ActionFrameState.Success;
						return;
					}
					// Response values 4 and 5, and a time-barred response, mark the frame as
					// Failed. Any other response not handled above leaves Pending, which finally
					// sets back to Idle.
					if ((uint)(activationResponse - 4) <= 1u || activationResponse == ActivationResponseEnum.ACTIVATION_TIME_BARRED)
					{
						action.State = ActionFrameState.Failed;
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				throw;
			}
		}
		finally
		{
			// Catches every path that left the frame Pending, such as an unhandled response or an
			// exception, so it does not stay Pending.
			if (action.State == ActionFrameState.Pending)
			{
				action.State = ActionFrameState.Idle;
			}
			_actionInProgress = false;
			// Two seconds later any Success, Failed or Cancelling state returns to Idle; a frame
			// set Pending again by a newer tap is left alone.
			_taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromSeconds(2.0), delegate
			{
				if (action.State != ActionFrameState.Pending)
				{
					action.State = ActionFrameState.Idle;
				}
			});
		}
	}

	/// <summary>
	/// Asks for authentication, loads every operator from the database, then shows a device picker;
	/// picking a device opens AddRemoveFavoritePage in add mode for that device's Uuid.
	/// </summary>
	[PrismTapLockCommand]
	private async Task AddFavoriteCommandHandler()
	{
		await Task.Run(async delegate
		{
			if ((await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.Always)).AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
			{
				return;
			}
			List<OperatorModel> devices = await _database.GetOperatorsAsync();
			// The 200 ms delay comes before the popup is shown on the main thread, after the
			// authentication prompt has finished.
			_taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(200.0), delegate
			{
				_alertService.SelectDevicePopup(devices, delegate(OperatorModel selectedDevice)
				{
					NavigationParameters navigationParameters = new NavigationParameters
					{
						{
							"AddRemoveFavoritePageNavigationModel",
							new AddRemoveFavoritePageNavigationModel
							{
								DeviceGuid = selectedDevice.Uuid,
								Mode = AddRemoveFavoritePageModeEnum.AddFavorites
							}
						}
					};
					_taskManager.InvokeOnMainThread(delegate
					{
						_navigationService.NavigateAsync("AddRemoveFavoritePage", navigationParameters);
					});
				});
			});
		});
	}

	[PrismCommand]
	private void MoreTappedCommandHandler()
	{
		// Toggles the options menu on the main thread because ShowMoreOptions is bound to the
		// view.
		_taskManager.InvokeOnMainThread(delegate
		{
			ShowMoreOptions = !ShowMoreOptions;
		});
	}

	[PrismTapLockCommand]
	private async Task ReorderFavoritesTappedCommandHandler()
	{
		await _navigationService.NavigateAsync("ReorderFavoritesPage");
		// The menu closes only after NavigateAsync completes.
		ShowMoreOptions = false;
	}

	[PrismTapLockCommand]
	private async Task RemoveFavoritesTappedCommandHandler()
	{
		// No DeviceGuid is set for remove mode, unlike the add path, so the target page opens
		// without a preselected device.
		NavigationParameters parameters = new NavigationParameters
		{
			{
				"AddRemoveFavoritePageNavigationModel",
				new AddRemoveFavoritePageNavigationModel
				{
					Mode = AddRemoveFavoritePageModeEnum.RemoveFavorites
				}
			}
		};
		await _navigationService.NavigateAsync("AddRemoveFavoritePage", parameters);
		ShowMoreOptions = false;
	}

	/// <summary>
	/// Reloads the favorites from the database and replaces the bound collection, then starts
	/// status polling per device in the background. Called from navigation and from the favorites
	/// and devices updated events.
	/// </summary>
	private async Task GetFavorites()
	{
		// Reorder(true) sets the display order before any mapping.
		List<ActivationModel> favorites = (await _database.GetFavoriteActivationsAsync()).Reorder(true);
		favorites = favorites.Select(delegate(ActivationModel actionStatusModel)
		{
			// Each favorite gets the high-contrast setting from the cached settings, or false when
			// they are not loaded yet.
			actionStatusModel.HighContrastModeActivated = _settings?.HighContrastModeActivated ?? false;
			// Types with numeric values 4 and 5 get their icon recomputed from the stored
			// description, so the icon matches state before any new status arrives.
			if ((uint)(actionStatusModel.Type - 4) <= 1u)
			{
				actionStatusModel.IconUri = GsmGateStatusImageMapper.Map(actionStatusModel.IoStateDescription, actionStatusModel.Type, actionStatusModel.IconUri);
			}
			// Only sets offline mode when internet is missing; a favorite loaded while online
			// keeps whatever OfflineModeActivated value the database returned.
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				actionStatusModel.OfflineModeActivated = Connectivity.NetworkAccess != NetworkAccess.Internet;
			}
			return actionStatusModel;
		}).ToList();
		// The collection is replaced as a whole instead of edited, so handlers iterating
		// _favorites keep their old reference; the empty-state flag and spinner are set in the
		// same main-thread step.
		await _taskManager.InvokeOnMainThreadAsync(delegate
		{
			Favorites = new ObservableCollection<ActivationModel>(favorites);
			NoFavoritesAdded = !favorites.Any();
			IsInitializing = false;
			return Task.CompletedTask;
		});
		// Not awaited, so GetFavorites completes once the list is shown and polling starts
		// afterwards.
		Task.Run(async delegate
		{
			// Keeps one non-Action favorite per DeviceId, so a device with three status favorites
			// is polled once, not three times.
			IEnumerable<ActivationModel> distinctGsmActivations = from x in favorites
				where x.Type != GsmActionTypeEnum.Action
				group x by x.DeviceId into x
				select x.First();
			List<OperatorModel> bleDevices = await _database.GetOperatorsAsync();
			foreach (ActivationModel gsmAction in distinctGsmActivations)
			{
				// Devices without a matching operator record are not polled; the operator supplies
				// the refresh permission passed to the poll.
				OperatorModel operatorModel = bleDevices.FirstOrDefault((OperatorModel x) => x.DeviceId == gsmAction.DeviceId);
				if (operatorModel != null)
				{
					await _gsmService.StartIoStatusPoll(gsmAction.DeviceId, operatorModel.RefreshPermission);
				}
			}
		});
	}

	/// <summary>
	/// Returns true only for the second tap on the same favorite, identified by trigger or IO id
	/// plus operator Guid, while a first tap is pending; any other tap becomes a new first tap.
	/// </summary>
	private bool DoubleTapPassed(ActivationModel action)
	{
		// Example: a GSM favorite with IoNumber 2 compares as 2, while a non-GSM favorite with
		// TriggerId 7 compares as 7.
		int triggerId = ((action.ProductType != ProductsEnum.GSM) ? action.TriggerId : action.IoNumber);
		// A tap on a different favorite, or on the same id under another device Guid, counts as a
		// new first tap instead of completing the double tap.
		if (!_firstTapDetected || triggerId != _doubleTapPreviousTriggerId || _doubleTapDeviceGuid != action.OperatorGuid)
		{
			// Clears every other frame, including Success or Failed ones still showing, so only
			// the newly tapped favorite shows the waiting state.
			foreach (ActivationModel favorite in _favorites)
			{
				if (favorite.State != ActionFrameState.Idle)
				{
					favorite.State = ActionFrameState.Idle;
				}
			}
			_doubleTapPreviousTriggerId = triggerId;
			_doubleTapPreviousIsGsmDevice = action.ProductType == ProductsEnum.GSM;
			_firstTapDetected = true;
			_doubleTapDeviceGuid = action.OperatorGuid;
			// Stopping before starting restarts the one-second window from this tap.
			_doubleTapTimer?.Stop();
			_doubleTapTimer?.Start();
			action.State = ActionFrameState.WaitingForDoubleTap;
			return false;
		}
		// Second tap matched: state is cleared and the timer stopped before the action is sent, so
		// the callback does not fire for it.
		ResetDoubleTap();
		return true;
	}

	/// <summary>
	/// Runs when no second tap came within the timer window: returns the waiting favorite to Idle,
	/// clears the double-tap state and reminds the user to double tap.
	/// </summary>
	private void DoubleTapTimerCallback()
	{
		// Finds the waiting favorite by id alone, not by device Guid, so with the same TriggerId
		// on two devices the first match in the list is reset.
		ActivationModel waitingAction = _favorites?.FirstOrDefault((ActivationModel x) => (_doubleTapPreviousIsGsmDevice ? x.IoNumber : x.TriggerId) == _doubleTapPreviousTriggerId);
		if (waitingAction != null)
		{
			waitingAction.State = ActionFrameState.Idle;
		}
		ResetDoubleTap();
		_toastService.Short(LanguageResource.DoubleTapToSendAction);
	}

	/// <summary>
	/// Puts all double-tap fields back to their no-pending values; -1 and Guid.Empty are the values
	/// DoubleTapPassed treats as no earlier tap.
	/// </summary>
	private void ResetDoubleTap()
	{
		_doubleTapTimer?.Stop();
		_firstTapDetected = false;
		_doubleTapPreviousTriggerId = -1;
		_doubleTapDeviceGuid = Guid.Empty;
		_doubleTapPreviousIsGsmDevice = false;
	}

	/// <summary>
	/// Tap lock wrapper.
	/// </summary>
	private void AddFavoriteCommandHandlerTapLock()
	{
		// Ignored while any of the three menu commands holds the page lock.
		if (_isPageTapLocked)
		{
			return;
		}
		// Set before dispatching so a second tap arriving before the dispatched work starts is
		// rejected too.
		_isPageTapLocked = true;
		// The command and its TapLock run on the UI dispatcher; the finally block releases the
		// page lock even when the handler throws.
		Application.Current.Dispatcher.Dispatch(async delegate
		{
			try
			{
				await AddFavoriteCommandTapLock.RunAsync(async delegate
				{
					await AddFavoriteCommandHandler();
				});
			}
			finally
			{
				_isPageTapLocked = false;
			}
		});
	}

	/// <summary>
	/// Tap lock wrapper.
	/// </summary>
	private void ReorderFavoritesTappedCommandHandlerTapLock()
	{
		// Shares _isPageTapLocked with the add and remove wrappers, so reordering cannot start
		// while either is running.
		if (_isPageTapLocked)
		{
			return;
		}
		_isPageTapLocked = true;
		Application.Current.Dispatcher.Dispatch(async delegate
		{
			try
			{
				await ReorderFavoritesTappedCommandTapLock.RunAsync(async delegate
				{
					await ReorderFavoritesTappedCommandHandler();
				});
			}
			finally
			{
				_isPageTapLocked = false;
			}
		});
	}

	/// <summary>
	/// Tap lock wrapper.
	/// </summary>
	private void RemoveFavoritesTappedCommandHandlerTapLock()
	{
		// Same pattern as the other wrappers: reject while locked, lock, run on the dispatcher
		// under this command's TapLock, release in finally.
		if (_isPageTapLocked)
		{
			return;
		}
		_isPageTapLocked = true;
		Application.Current.Dispatcher.Dispatch(async delegate
		{
			try
			{
				await RemoveFavoritesTappedCommandTapLock.RunAsync(async delegate
				{
					await RemoveFavoritesTappedCommandHandler();
				});
			}
			finally
			{
				_isPageTapLocked = false;
			}
		});
	}
}
