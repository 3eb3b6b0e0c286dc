/*
 * Backs an inbox list of notifications. On navigation it loads an initial batch from the database
 * onto the main thread, then fetches the full set in the background into a private list. That list
 * feeds load more, device filtering and deletion. Event aggregator subscriptions keep the view in
 * step with read, generated and changed notifications, and all four are dropped when a
 * root-changed event arrives. Selection mode tracks a count of selected items, and deletions
 * update the visible and full lists before the database delete runs in the background.
 */
using BoilerplateGenerator;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Events.Notifications;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Notification;
using LorviVio.Resources.LanguageResources;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation.Regions;
using Syncfusion.Maui.ListView;
using System.Collections.ObjectModel;

namespace LorviVio.ViewModels.HomePage;

[RegionMemberLifetime(KeepAlive = false)]
internal partial class InboxTabViewModel : BindableBase, IRegionAware
{
	readonly ITaskManager _taskManager;
	readonly IDatabaseService _database;
	readonly IEventAggregator _eventAggregator;
	readonly IAlertService _alertService;

	[PrismProperty]
	bool _isInitializing = true;

	[PrismProperty]
	ObservableCollection<NotificationModel> _notifications = [];

	[PrismProperty]
	bool _noMessages = true;

	[PrismProperty]
	int _notificationSelectionCount = 0;

	[PrismProperty]
	bool _isSelectionModeActive = false;

	[PrismProperty]
	bool _isAllSelected = false;

	[PrismProperty]
	bool _showFilterByDeviceOverlay = false;

	[PrismProperty]
	bool _isFilterActive = false;

	[PrismProperty]
	ObservableCollection<NotificationFilterModel> _notificationFilterItems = [];

	[PrismProperty]
	bool _rebuildFilterList = true;

	/// <summary>
	/// Full set of notifications from the database, filled after the initial batch has been shown.
	/// It is the source for load more, the device filter and its filter items, and deletions also
	/// prune it.
	/// </summary>
	List<NotificationModel> _allNotifications = [];

	public InboxTabViewModel(ITaskManager taskManager,
		IDatabaseService database,
		IEventAggregator eventAggregator,
		IAlertService alertService)
	{
		_taskManager = taskManager;
		_database = database;
		_eventAggregator = eventAggregator;
		_alertService = alertService;
	}

	public void OnNavigatedTo(NavigationContext navigationContext)
	{
		// Runs off the calling thread. The bound collection and flags are replaced only through
		// InvokeOnMainThread, while the full list is assigned afterwards from the background task.
		_ = Task.Run(async () =>
		{
            var initialNotifications = await _database.GetInitialNotificationsAsync();
            _taskManager.InvokeOnMainThread(() =>
			{
                Notifications = [.. initialNotifications];
                NoMessages = !initialNotifications.Any();
                IsInitializing = false;
            });
			_allNotifications = await _database.GetNotificationsAsync();
		});

		// These subscriptions are added on each navigation to this view and removed only in
		// RootChangedEventHandler, since OnNavigatedFrom does nothing.
		_eventAggregator.GetEvent<AllNotificationsReadEvent>().Subscribe(AllNotificationsReadEventHandler);
		_eventAggregator.GetEvent<NotificationGeneratedEvent>().Subscribe(NotificationGeneratedEventHandler);
		_eventAggregator.GetEvent<NotificationsChangedEvent>().Subscribe(NotificationsChangedEventHandler);
		_eventAggregator.GetEvent<RootChangedEvent>().Subscribe(RootChangedEventHandler);
	}

    void RootChangedEventHandler()
	{
		_eventAggregator.GetEvent<AllNotificationsReadEvent>().Unsubscribe(AllNotificationsReadEventHandler);
		_eventAggregator.GetEvent<NotificationGeneratedEvent>().Unsubscribe(NotificationGeneratedEventHandler);
		_eventAggregator.GetEvent<NotificationsChangedEvent>().Unsubscribe(NotificationsChangedEventHandler);
		_eventAggregator.GetEvent<RootChangedEvent>().Unsubscribe(RootChangedEventHandler);
	}

    void NotificationGeneratedEventHandler(NotificationModel notification)
	{
		// Duplicates are matched by timestamp plus operator GUID rather than by reference, and
		// only against the visible collection. A repeat of a shown notification is ignored.
		var incomingNotificationExists = Notifications.FirstOrDefault(x => x.Timestamp == notification.Timestamp && x.OperatorGuid == notification.OperatorGuid);
		if (incomingNotificationExists is not null)
			return;

		_taskManager.InvokeOnMainThread(() =>
		{
			Notifications.Insert(0, notification);
			_allNotifications.Insert(0, notification);
			NoMessages = false;
			// Marks the device filter items as stale, so the next filter tap rebuilds them from
			// the full list, including this notification's operator.
			_rebuildFilterList = true;
		});
	}

	void AllNotificationsReadEventHandler()
    {
        // Sets Read on each visible model and assigns a new collection holding the same models, so
        // the binding sees a replaced list.
        _taskManager.InvokeOnMainThread(() => Notifications = [.. _notifications.ToList().Select(notification =>
		{
			notification.Read = true;
			return notification;
        })]);
    }

	void NotificationsChangedEventHandler()
	{
        _ = Task.Run(async () =>
        {
            // Same reload as on navigation, but it also leaves filter mode and selection mode.
            var initialNotifications = await _database.GetInitialNotificationsAsync();
            _taskManager.InvokeOnMainThread(() =>
            {
                Notifications = [.. initialNotifications];
                NoMessages = !initialNotifications.Any();
                IsInitializing = false;
                IsFilterActive = false;
                IsSelectionModeActive = false;
            });
            _allNotifications = await _database.GetNotificationsAsync();
        });
    }

    public bool IsNavigationTarget(NavigationContext navigationContext) => true;

	public void OnNavigatedFrom(NavigationContext navigationContext)
	{
	}

	[PrismCommand]
	void InboxLoadMoreCommandHandler()
	{
		// Nothing to add while a device filter is active, or when the visible count already equals
		// the full count.
		if (IsFilterActive || _notifications.Count == _allNotifications.Count)
            return;

		Notifications = [.. _allNotifications];
	}

	[PrismCommand]
	void NotificationLongPressCommandHandler(ItemLongPressEventArgs longPressedItem)
	{
		if (longPressedItem.DataItem is not NotificationModel notification)
			return;

		// Expands to the full list first, so selection and select-all counts cover every
		// notification. The pressed item is then looked up again by timestamp and operator GUID,
		// because the models it holds can come from a different database fetch.
		InboxLoadMoreCommandHandler();

        IsSelectionModeActive = true;
		var foundItem = Notifications.Where(x => x.Timestamp == notification.Timestamp && x.OperatorGuid == notification.OperatorGuid).FirstOrDefault();

		if (foundItem is null)
			return;

		SelectNotification(foundItem);
	}

	[PrismCommand]
	void NotificationTappedCommandHandler(ItemTappedEventArgs itemTapped)
	{
        if (itemTapped.DataItem is not NotificationModel notification)
			return;

		if (IsSelectionModeActive is false)
			return;

		SelectNotification(notification);
    }

	void SelectNotification(NotificationModel notification)
	{
        // Each call flips one item and moves the count by one. IsAllSelected is true only when the
        // count equals the visible count, for example 3 selected of 3 shown.
        notification.IsSelected = !notification.IsSelected;
		if (notification.IsSelected)
		{
            ++NotificationSelectionCount;
            IsAllSelected = NotificationSelectionCount == _notifications.Count;
            return;
		}
		--NotificationSelectionCount;
		IsAllSelected = NotificationSelectionCount == _notifications.Count;
    }

    [PrismCommand]
    void SelectAllNotificationsCommandHandler()
    {
        // Flips the select-all state and applies it to every visible item. The count becomes the
        // visible count or 0.
        IsAllSelected = !IsAllSelected;
		NotificationSelectionCount = IsAllSelected ? _notifications.Count : 0;
        Notifications = [.. _notifications.ToList().Select(notification =>
        {
            notification.IsSelected = IsAllSelected;
            return notification;
        })];
    }

	[PrismCommand]
	void DeleteNotificationsCommandHandler()
	{
        // Select-all with no filter clears the whole store, after the user confirms in an alert.
        // The lists are emptied on the main thread and the database delete runs in the background.
        if (IsAllSelected && IsFilterActive is false)
        {
            _taskManager.InvokeOnMainThread(async () =>
            {
                if (await _alertService.DisplayAlert(LanguageResource.DeleteAllNotificationsPopupTitle, LanguageResource.DeleteAllNotificationsPopupBody, LanguageResource.Delete, LanguageResource.Cancel) is false)
                    return;

                Notifications = [];
                _allNotifications = [];
                NoMessages = true;
				_ = Task.Run(() => _database.DeleteAllNotificationsAsync());
                CloseSelectionSnackbar();
			});
            return;
        }

        // Otherwise only the selected visible items are removed. They are matched against the full
        // list by timestamp and operator GUID.
        var notificationsToRemove = _notifications.Where(x => x.IsSelected).ToList();
		var notificationsToKeep = _notifications.Where(x => x.IsSelected is false).ToList();

		// Only the removed items are dropped from _allNotifications, so notifications outside the
		// current view stay.
		_allNotifications = _allNotifications.Where(x => !notificationsToRemove.Any(r => r.Timestamp == x.Timestamp && r.OperatorGuid == x.OperatorGuid)).ToList();

        _taskManager.InvokeOnMainThread(() => Notifications = [.. notificationsToKeep]);
        _ = Task.Run(() => _database.DeleteNotificationsAsync([.. notificationsToRemove]));
        CloseSelectionSnackbar();
	}

	[PrismCommand]
	void CloseSelectionSnackbarCommandHandler() => CloseSelectionSnackbar();

	/// <summary>
	/// Leaves selection mode and clears the flags on each item and the count. NoMessages is set
	/// once nothing is visible, for example after deleting every item shown.
	/// </summary>
	void CloseSelectionSnackbar()
    {
        IsSelectionModeActive = false;
        IsAllSelected = false;
        NotificationSelectionCount = 0;
        Notifications = [.. _notifications.ToList().Select(notification =>
        {
            notification.IsSelected = false;
            return notification;
        })];

        if (Notifications.Count == 0)
            NoMessages = true;
    }

	[PrismCommand]
	void FilterTappedCommandHandler()
	{
		// A tap while filtered clears the filter and shows the full list again.
		if (IsFilterActive)
		{
			IsFilterActive = false;
			Notifications = [.. _allNotifications];
			return;
        }

        // Builds one filter item per distinct operator GUID, named from the first notification
        // seen for it. It is built off the main thread and only when marked stale. Otherwise the
        // existing overlay is just reopened.
        if (_rebuildFilterList)
        {
            _rebuildFilterList = false;
            _ = Task.Run(() =>
			{
                var notificationFilterItems = _allNotifications.DistinctBy(x => x.OperatorGuid).Select(notification => new NotificationFilterModel
                {
                    DeviceGuid = notification.OperatorGuid,
                    DeviceName = notification.OperatorName
                });
                _taskManager.InvokeOnMainThread(() =>
				{
                    NotificationFilterItems = [.. notificationFilterItems];
                    ShowFilterByDeviceOverlay = true;
                });
            });
            return;
        }
		_taskManager.InvokeOnMainThread(() => ShowFilterByDeviceOverlay = true);
    }

	[PrismCommand]
	void DismissFilterOverlayCommandHandler() => ShowFilterByDeviceOverlay = false;

	[PrismCommand]
	void NotificationFilterSeletedCommandHandler(NotificationFilterModel notificationFilter)
	{
		// Shows only the notifications from the full list whose operator GUID matches the chosen
		// device, then sets filter mode so that load more stays idle.
		Notifications = [.. _allNotifications.Where(x => x.OperatorGuid == notificationFilter.DeviceGuid)];
		IsFilterActive = true;
		ShowFilterByDeviceOverlay = false;
	}
}
