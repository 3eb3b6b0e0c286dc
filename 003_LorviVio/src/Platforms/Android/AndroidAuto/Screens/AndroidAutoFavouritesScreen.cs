/*
 * Shows the user's favourite activations as a grid on the car screen and marks the one that is
 * currently pending. The constructor first shows a loading template, subscribes to IO state
 * changes, and then loads the favourites and settings on a background task. After that it builds
 * the grid on the main thread and calls Invalidate. Each tap goes through
 * ActivationsOnClickListener, which is handed SubscribeEventsCallback. That callback subscribes
 * the one-shot tap and result handlers. Every handler rebuilds the cached _favouritesTemplate
 * through GenerateFavoritesTemplate, and OnGetTemplate only returns that cached template.
 */
using Android.Content.Res;
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Enums.Activations;
using LorviVio.Events;
using LorviVio.Events.Car;
using LorviVio.Events.Gsm;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Listeners;
using LorviVio.Platforms.Android.AndroidAuto.Utilities;
using Prism.Events;
using Prism.Ioc;
using System.Reflection;
using AndroidX.Core.Graphics.Drawable;
using Action = AndroidX.Car.App.Model.Action;
using Microsoft.Maui.Networking;

namespace LorviVio.Platforms.Android.AndroidAuto.Screens
{
    internal class AndroidAutoFavouritesScreen : Screen
    {
        private readonly ILoggerService? _loggerService;
        private readonly CarContext? _carContext;
        private readonly IBackgroundMediatorService? _backgroundMediatorService;
        private readonly ITaskManager? _taskManager;
        private List<ActivationModel>? _favourites;
        private readonly IEventAggregator? _eventAggregator;
        /// <summary>
        /// Cached template that OnGetTemplate returns. It starts as the loading template and is
        /// then replaced by the grid or by the error message.
        /// </summary>
        private ITemplate _favouritesTemplate;
        /// <summary>
        /// Position of the tile showing the pending icon, or null when nothing is pending. The IO
        /// update handler reuses it so the pending marker survives a refresh.
        /// </summary>
        private int? _triggerIndex;
        private SettingsModel? _settings;
        private readonly IDatabaseService? _database;

        public AndroidAutoFavouritesScreen(CarContext carContext) : base(carContext)
        {
            _carContext = carContext;
            _backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
            _loggerService = ContainerLocator.Container.Resolve<ILoggerService>();
            _database = ContainerLocator.Container.Resolve<IDatabaseService>();
            _taskManager = ContainerLocator.Container.Resolve<ITaskManager>();
            _eventAggregator = _backgroundMediatorService.GetEventAggregator();

            // Placeholder shown until the background load below finishes and replaces it.
            _favouritesTemplate = LoadingScreenState.GenerateLoadingTemplate(carContext, ScreenManager, AndroidAutoScreenEnums.Favourites);

            // Removes any earlier subscription of this handler first, so the event ends up with
            // exactly one subscription of it.
            if (_eventAggregator.GetEvent<BackgroundServicesGsmIoStateChange>().Contains(IoStatusUpdateHandler))
            {
                _eventAggregator.GetEvent<BackgroundServicesGsmIoStateChange>().Unsubscribe(IoStatusUpdateHandler);
            }

            _eventAggregator.GetEvent<BackgroundServicesGsmIoStateChange>().Subscribe(IoStatusUpdateHandler);

            // The mediator and database calls run off the calling thread, so the constructor
            // returns right away with the loading template in place.
            Task.Run(async () =>
            {
                try
                {
                    _favourites = await _backgroundMediatorService.GetFavoritesWithStatusesAsync();
                    _settings = await _database.GetSettingsAsync();
                    // Both the grid build and Invalidate run on the main thread. Passing null
                    // means no tile starts out pending.
                    _taskManager.InvokeOnMainThread(() =>
                    {
                        GenerateFavoritesTemplate(null);
                        Invalidate();
                    });
                }
                catch (Exception ex)
                {
                    _loggerService?.LogException("Favourites Screen Load:", ex);

                    // When loading fails, the loading template is swapped for the localized error
                    // message, so the screen does not stay on the spinner.
                    _taskManager.InvokeOnMainThread(() =>
                    {
                        var appIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_app_icon)).Build();

                        _favouritesTemplate = new MessageTemplate.Builder(Resources.LanguageResources.LanguageResource.CarExceptionMessage)
                            .SetHeaderAction(Action.AppIcon)
                            .SetTitle(Resources.LanguageResources.LanguageResource.CarExceptionTitle)
                            .SetIcon(appIcon)
                            .Build();
                        Invalidate();
                    });
                }
            });
        }

        public override ITemplate OnGetTemplate()
        {
            try
            {
                return _favouritesTemplate;
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("Favourites Screen On Get Template:", ex);

                var appIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_app_icon)).Build();

                return new MessageTemplate.Builder(Resources.LanguageResources.LanguageResource.CarExceptionMessage)
                    .SetHeaderAction(Action.AppIcon)
                    .SetTitle(Resources.LanguageResources.LanguageResource.CarExceptionTitle)
                    .SetIcon(appIcon)
                    .Build();
            }
        }

        /// <summary>
        /// Clears the mediator's TapLock and unsubscribes all three handlers, including the
        /// one-shot ones that may still be waiting.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_backgroundMediatorService != null)
            {
                _backgroundMediatorService.TapLock = false;
            }

            _eventAggregator?.GetEvent<CarActivationTappedEvent>().Unsubscribe(CarActivationTappedHandler);
            _eventAggregator?.GetEvent<BackgroundServicesGsmIoStateChange>().Unsubscribe(IoStatusUpdateHandler);
            _eventAggregator?.GetEvent<CarActivationResultEvent>().Unsubscribe(CarActivationResultEventHandler);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs once per tap. It records which tile was tapped and redraws the grid with the
        /// pending icon on that tile.
        /// </summary>
        private void CarActivationTappedHandler(int index)
        {
            try
            {
                // Unsubscribes itself so later tap events are ignored until
                // SubscribeEventsCallback subscribes again on the next click.
                _eventAggregator?.GetEvent<CarActivationTappedEvent>().Unsubscribe(CarActivationTappedHandler);

                _triggerIndex = index;
                _taskManager?.InvokeOnMainThread(() =>
                {
                    GenerateFavoritesTemplate(_triggerIndex);
                    Invalidate();
                });
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("Car Activation Tapped Handler:", ex);
            }
        }

        /// <summary>
        /// Ends the pending state when an activation result arrives, whatever the response value
        /// is. It clears the index and redraws every tile with its normal icon.
        /// </summary>
        private void CarActivationResultEventHandler(ActivationResponseEnum response)
        {
            try
            {
                // Also one-shot, like the tap handler, and subscribed again through
                // SubscribeEventsCallback.
                _eventAggregator?.GetEvent<CarActivationResultEvent>().Unsubscribe(CarActivationResultEventHandler);

                _triggerIndex = null;
                _taskManager?.InvokeOnMainThread(() =>
                {
                    GenerateFavoritesTemplate(_triggerIndex);
                    Invalidate();
                });
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("Car Activation Result Event Handler:", ex);
            }
        }

        /// <summary>
        /// Redraws the grid when an IO state changes. It ignores which operator changed and keeps
        /// the current pending index, so a tile in progress still shows as pending.
        /// </summary>
        private void IoStatusUpdateHandler(Guid updateOperatorGuid)
        {
            try
            {
                _taskManager?.InvokeOnMainThread(() =>
                {
                    GenerateFavoritesTemplate(_triggerIndex);
                    Invalidate();
                });
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("Io Status Update Handler:", ex);
            }
        }

        /// <summary>
        /// Builds a new grid template from _favourites and _settings and stores it in
        /// _favouritesTemplate. A non-null selectedActionIndex swaps that tile's icon for the
        /// pending icon. Any exception replaces the template with the localized error message
        /// instead.
        /// </summary>
        private void GenerateFavoritesTemplate(int? selectedActionIndex)
        {
            try
            {
                var refresh = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_refresh))
                    .Build();

                var settings = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_settings))
                    .Build();

                // The action with the settings icon navigates to the Inbox screen.
                var settingsAction = new Action.Builder()
                    .SetIcon(settings)
                    .SetOnClickListener(new NavigationOnClickListener(_carContext, ScreenManager, AndroidAutoScreenEnums.Inbox))
                    .Build();

                // The action with the refresh icon navigates to the Devices screen.
                var refreshAction = new Action.Builder()
                    .SetIcon(refresh)
                    .SetOnClickListener(new NavigationOnClickListener(_carContext, ScreenManager, AndroidAutoScreenEnums.Devices))
                    .Build();

                var action = new ActionStrip.Builder()
                    .AddAction(refreshAction)
                    .AddAction(settingsAction)
                    .Build();

                var listBuilder = new ItemList.Builder()
                    .SetNoItemsMessage(Resources.LanguageResources.LanguageResource.NoFavoritesTitle);

                var i = 0;

                // Stamps each model with the current high-contrast setting, and marks it offline
                // when NetworkAccess is anything other than Internet. The models are changed in
                // place before their icons are read.
                _favourites = _favourites.Select(actionStatusModel =>
                {
                    actionStatusModel.HighContrastModeActivated = _settings.HighContrastModeActivated;
                    actionStatusModel.OfflineModeActivated = !(Connectivity.NetworkAccess == NetworkAccess.Internet);

                    return actionStatusModel;
                }).ToList();

                foreach (var actionStatusModel in _favourites)
                {
                    var iconUri = actionStatusModel.MappedIconUri;

                    // Gate and door status tiles use the raw IconUri instead of MappedIconUri.
                    if (actionStatusModel.Type == GsmActionTypeEnum.GateStatus ||
                        actionStatusModel.Type == GsmActionTypeEnum.DoorStatus)
                    {
                        iconUri = actionStatusModel.IconUri;
                    }

                    // Removes every ".jpg" and ".png" so the name matches a drawable field name.
                    // For example, "gate_open.png" becomes "gate_open".
                    iconUri = iconUri.Replace(".jpg", "").Replace(".png", "");

                    // Looks up the drawable resource id by field name through reflection. A name
                    // with no matching field returns null.
                    var id = typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Drawable).GetField(iconUri);
                    CarIcon.Builder carIconBuilder;

                    // Falls back to the mc_default drawable when no resource matches the icon
                    // name.
                    if (id == null)
                    {
                        carIconBuilder = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext,
                            Resource.Drawable.mc_default));
                    }
                    else
                    {
                        var intId = (int)id.GetValue(null);
                        carIconBuilder = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, intId));
                    }

                    var actionText = actionStatusModel.Name;

                    IOnClickListener? actionListener;

                    // GSM favourites pass their IoNumber to the click listener, and the others
                    // pass TriggerId. In both cases i is the tile's position in the list, and that
                    // position is what the tap handler later gets back as index.
                    if (actionStatusModel.ProductType == ProductsEnum.GSM)
                    {
                        actionListener = new ActivationsOnClickListener(CarContext,
                            actionStatusModel.OperatorGuid,
                            actionStatusModel.IoNumber,
                            i,
                            SubscribeEventsCallback);

                        // For GSM entries that are not plain actions, the tile text shows the IO
                        // state description when one exists. Otherwise it shows the name.
                        if (actionStatusModel.Type != GsmActionTypeEnum.Action &&
                            !String.IsNullOrEmpty(actionStatusModel.IoStateDescription))
                        {
                            actionText = actionStatusModel.IoStateDescription ?? "";
                        }
                        else
                        {
                            actionText = actionStatusModel.Name ?? "";
                        }
                    }
                    else
                    {
                        actionListener = new ActivationsOnClickListener(CarContext,
                            actionStatusModel.OperatorGuid,
                            actionStatusModel.TriggerId,
                            i,
                            SubscribeEventsCallback);
                    }

                    var carIcon = carIconBuilder.Build();

                    // Only the tile whose position equals the pending index gets the car_pending
                    // icon. With a null index, no tile matches.
                    if (selectedActionIndex == i)
                    {
                        carIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext,
                                Resource.Drawable.car_pending))
                            .Build();
                    }

                    var gridItemBuilder = new GridItem.Builder()
                        .SetTitle(actionStatusModel.OperatorName)
                        .SetImage(carIcon, GridItem.ImageTypeLarge)
                        .SetText(actionText);

                    // GateStatus, Status and DoorStatus tiles get no click listener, so they only
                    // display state.
                    if (actionStatusModel.Type != GsmActionTypeEnum.GateStatus &&
                        actionStatusModel.Type != GsmActionTypeEnum.Status &&
                        actionStatusModel.Type != GsmActionTypeEnum.DoorStatus)
                    {
                        gridItemBuilder.SetOnClickListener(actionListener);
                    }

                    listBuilder.AddItem(gridItemBuilder.Build());

                    i++;
                }

                var list = listBuilder.Build();

                // Disposes the previous template before replacing it with the new grid.
                _favouritesTemplate?.Dispose();
                _favouritesTemplate = new GridTemplate.Builder()
                    .SetHeaderAction(Action.AppIcon)
                    .SetActionStrip(action)
                    .SetTitle(Resources.LanguageResources.LanguageResource.Favorites)
                    .SetSingleList(list)
                    .Build();

            }
            catch (Exception ex)
            {
                _loggerService?.LogException("Generate Favorites Template:", ex);

                // On failure the cached template becomes the localized error message, and the
                // caller's Invalidate then shows it.
                var appIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_app_icon)).Build();

                _favouritesTemplate = new MessageTemplate.Builder(Resources.LanguageResources.LanguageResource.CarExceptionMessage)
                    .SetHeaderAction(Action.AppIcon)
                    .SetTitle(Resources.LanguageResources.LanguageResource.CarExceptionTitle)
                    .SetIcon(appIcon)
                    .Build();
            }
        }

        /// <summary>
        /// Handed to every tile's click listener. It subscribes the tap and result handlers again,
        /// after they removed themselves on their last run.
        /// </summary>
        private void SubscribeEventsCallback()
        {
            _eventAggregator?.GetEvent<CarActivationTappedEvent>().Subscribe(CarActivationTappedHandler);
            _eventAggregator?.GetEvent<CarActivationResultEvent>().Subscribe(CarActivationResultEventHandler);
        }
    }
}
