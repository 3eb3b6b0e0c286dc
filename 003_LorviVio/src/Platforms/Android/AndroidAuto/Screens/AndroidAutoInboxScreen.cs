/*
 * Shows the newest notifications as a list on the car screen, each labelled with its operator's
 * name and icon. The constructor subscribes to NotificationGeneratedEvent and loads the
 * notifications synchronously. It then builds the cached _inboxTemplate, which OnGetTemplate
 * returns. Each new notification is merged into the list, which is re-sorted and rebuilt, followed
 * by Invalidate. DisposePage removes the subscription and clears TapLock. It runs both from
 * Dispose and as a callback on the navigation actions.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Listeners;
using LorviVio.Utilities;
using Prism.Events;
using Prism.Ioc;
using System.Reflection;
using AndroidX.Core.Graphics.Drawable;
using Action = AndroidX.Car.App.Model.Action;

namespace LorviVio.Platforms.Android.AndroidAuto.Screens
{
    internal class AndroidAutoInboxScreen : Screen
    {
        private readonly CarContext? _carContext;
        private readonly IBackgroundMediatorService? _backgroundMediatorService;
        private readonly ILoggerService? _loggerService;
        private List<NotificationModel>? _notificationList;
        private readonly IEventAggregator? _eventAggregator;
        /// <summary>
        /// Cached template that is built ahead of time, so OnGetTemplate does no work.
        /// </summary>
        private ITemplate _inboxTemplate;

        public AndroidAutoInboxScreen(CarContext carContext) : base(carContext)
        {
            _carContext = carContext;
            _backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
            _loggerService = _backgroundMediatorService.GetLoggerService();
            _eventAggregator = _backgroundMediatorService.GetEventAggregator();

            _eventAggregator.GetEvent<NotificationGeneratedEvent>().Subscribe(NotificationGeneratedEventHandler);

            // Blocks the constructor until the notifications are loaded, so the first template
            // already holds the data.
            _notificationList = AsyncHelper.RunSync(async () =>
                await _backgroundMediatorService.GetNotificationsAsync());

            GenerateInboxTemplate();
        }

        protected override void Dispose(bool disposing)
        {
            DisposePage();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Passed to the navigation listeners as a callback and also called from Dispose, so this
        /// cleanup may run more than once.
        /// </summary>
        private void DisposePage()
        {
            _eventAggregator.GetEvent<NotificationGeneratedEvent>().Unsubscribe(NotificationGeneratedEventHandler);
            _backgroundMediatorService.TapLock = false;
        }

        public override ITemplate OnGetTemplate()
        {
            try
            {
                return _inboxTemplate;
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("OnGetTemplate Exception", ex);

                var appIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_app_icon)).Build();

                return new MessageTemplate.Builder(Resources.LanguageResources.LanguageResource.CarExceptionMessage)
                    .SetHeaderAction(Action.AppIcon)
                    .SetTitle(Resources.LanguageResources.LanguageResource.CarExceptionTitle)
                    .SetIcon(appIcon)
                    .Build();
            }
        }

        /// <summary>
        /// Rebuilds the list template from _notificationList and stores it in _inboxTemplate. It
        /// does a synchronous operator lookup for each notification. Any exception stores the
        /// localized error message instead.
        /// </summary>
        private void GenerateInboxTemplate()
        {
            try
            {
                // Trims the stored list itself to its first 30 entries. For example, 30 stored
                // notifications plus one new one sort to 31, and this keeps the newest 30,
                // dropping the oldest.
                _notificationList = _notificationList?.Take(30).ToList();

                var refreshActionIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_refresh_alt))
                    .Build();

                var settingsActionIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_refresh))
                    .Build();

                // The first action shows the car_refresh_alt icon and goes to Favourites. The
                // second shows car_refresh and goes to Devices. Both run DisposePage as their
                // callback.
                var settingsAction = new Action.Builder()
                    .SetIcon(refreshActionIcon)
                    .SetOnClickListener(new NavigationOnClickListener(_carContext, ScreenManager, AndroidAutoScreenEnums.Favourites, DisposePage))
                    .Build();

                var refreshAction = new Action.Builder()
                    .SetIcon(settingsActionIcon)
                    .SetOnClickListener(new NavigationOnClickListener(_carContext, ScreenManager, AndroidAutoScreenEnums.Devices, DisposePage))
                    .Build();

                var action = new ActionStrip.Builder()
                    .AddAction(settingsAction)
                    .AddAction(refreshAction)
                    .Build();

                var inboxBuilder = new ItemList.Builder();

                if (_notificationList != null)
                {
                    foreach (var notification in _notificationList)
                    {
                        var op = AsyncHelper.RunSync(async () =>
                            await _backgroundMediatorService.GetOperatorAsync(notification.OperatorGuid));

                        // Notifications whose operator lookup returns null are left out of the
                        // list.
                        if (op != null!)
                        {

                            var iconUri = op.ImageUri;
                            // Removes ".jpg" and ".png" so the image name matches a drawable field
                            // name. A name with no matching field falls back to mc_default.
                            iconUri = iconUri.Replace(".jpg", "").Replace(".png", "");

                            var id = typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Drawable).GetField(iconUri);

                            CarIcon carIcon;

                            if (id == null)
                            {
                                var carIconBuilder = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.mc_default));
                                carIcon = carIconBuilder.Build();
                            }
                            else
                            {
                                var intId = (int)id.GetValue(null);
                                var carIconBuilder = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, intId));
                                carIcon = carIconBuilder.Build();
                            }

                            // The row title is "operator name: notification title". Tapping the
                            // row goes to a NavigationOnClickListener built from the notification
                            // itself.
                            inboxBuilder.AddItem(new Row.Builder()
                                .SetTitle(op.Name + ": " + notification.Title)
                                .SetImage(carIcon, Row.ImageTypeIcon)
                                .AddText(notification.Description)
                                .SetOnClickListener(new NavigationOnClickListener(
                                    CarContext,
                                    ScreenManager,
                                    notification))
                                .Build()
                            );
                        }

                    }
                }


                // With no rows, for example an empty list or every operator missing, the list
                // shows the localized NoMessages text.
                var inboxItemList = inboxBuilder
                    .SetNoItemsMessage(Resources.LanguageResources.LanguageResource.NoMessages)
                    .Build();

                var template = new ListTemplate.Builder()
                    .SetActionStrip(action)
                    .SetHeaderAction(Action.AppIcon)
                    .SetTitle(Resources.LanguageResources.LanguageResource.Inbox)
                    .SetSingleList(inboxItemList)
                    .Build();

                _inboxTemplate = template;

            }
            catch (Exception ex)
            {
                _loggerService?.LogException("Generate Inbox Template Exception", ex);

                var appIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_app_icon)).Build();

                // The cached template becomes the localized error message, and OnGetTemplate
                // returns it until the next rebuild succeeds.
                _inboxTemplate = new MessageTemplate.Builder(Resources.LanguageResources.LanguageResource.CarExceptionMessage)
                    .SetHeaderAction(Action.AppIcon)
                    .SetTitle(Resources.LanguageResources.LanguageResource.CarExceptionTitle)
                    .SetIcon(appIcon)
                    .Build();
            }
        }

        /// <summary>
        /// Adds the new notification, sorts the list newest first by Timestamp, and rebuilds. The
        /// rebuild's Take(30) then drops anything beyond the newest 30.
        /// </summary>
        private void NotificationGeneratedEventHandler(NotificationModel notificationModel)
        {
            try
            {
                _notificationList.Add(notificationModel);
                _notificationList = _notificationList.OrderByDescending(x => x.Timestamp).ToList();
                GenerateInboxTemplate();
                // Invalidate makes the host call OnGetTemplate again, so the rebuilt list appears.
                Invalidate();
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("Notification Generated Event Handler Exception", ex);
            }
        }
    }
}
