/*
 * Builds the Android Auto list of the user's devices. It loads every device synchronously from the
 * shared background mediator service and gives each one a row with a drawable icon, its name and
 * its description. Tapping a row opens that device by its Uuid. An action strip links to
 * Favourites and Inbox. Any exception while building is logged, and a message template is shown in
 * place of the list.
 */
using System.Reflection;
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using AndroidX.Core.Graphics.Drawable;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Utilities;
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Listeners;
using LorviVio.Resources.LanguageResources;
using Prism.Ioc;
using Action = AndroidX.Car.App.Model.Action;

namespace LorviVio.Platforms.Android.AndroidAuto.Screens
{
    internal class AndroidAutoDevicesScreen : Screen
    {
        #region Properties

        /// <summary>
        /// Kept so icons and click listeners can be built in OnGetTemplate. Screen gets the same
        /// context through its base constructor.
        /// </summary>
        private readonly CarContext _carContext;
        /// <summary>
        /// Replaced on every OnGetTemplate call, so each redraw shows the current device list.
        /// </summary>
        private List<OperatorModel> _devices = new();
        private readonly IBackgroundMediatorService _backgroundMediatorService;
        private readonly ILoggerService _loggerService;
        /// <summary>
        /// When false, the list is built without the Favourites/Inbox action strip. The session
        /// passes false when no devices exist.
        /// </summary>
        private bool _showActionStrip;

        #endregion 
        #region Constructor

        public AndroidAutoDevicesScreen(CarContext carContext, bool showActionStrip)
            : base(carContext)
        {
            _carContext = carContext;
            // Resolved from the Prism container, because the car host creates screens outside
            // normal dependency injection.
            _backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
            _showActionStrip = showActionStrip;
            _loggerService = _backgroundMediatorService.GetLoggerService();
        }

        #endregion 
        #region Public Methods

        /// <summary>
        /// Clears TapLock on the shared mediator service when this screen is disposed, so the flag
        /// is not left set after the screen goes away.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _backgroundMediatorService.TapLock = false;
            base.Dispose(disposing);
        }

        public override ITemplate OnGetTemplate()
        {
            try
            {
                // Blocks the calling thread until the async device query finishes, because the car
                // host expects OnGetTemplate to return a template synchronously.
                _devices = AsyncHelper.RunSync(_backgroundMediatorService.GetAllDevicesAsync);

                // Load icon resources for action bar

                var favouritesIconFile = IconCompat.CreateWithResource(_carContext, Resource.Drawable.ic_favorites);
                var favouritesIcon = new CarIcon.Builder(favouritesIconFile).Build();
                var devicesIconFile = IconCompat.CreateWithResource(_carContext, Resource.Drawable.ic_devices);
                var devicesIcon = new CarIcon.Builder(devicesIconFile).Build();
                var inboxIconFile = IconCompat.CreateWithResource(_carContext, Resource.Drawable.ic_inbox);
                var inboxIcon = new CarIcon.Builder(inboxIconFile).Build();

                // Create action strip items
                var favouritesAction = new Action.Builder()
                    .SetIcon(favouritesIcon)
                    .SetOnClickListener(new NavigationOnClickListener(_carContext, ScreenManager, AndroidAutoScreenEnums.Favourites))
                    .Build();
                // Only the Favourites and Inbox actions go into the strip. This screen is itself
                // the devices view.
                var inboxAction = new Action.Builder()
                    .SetIcon(inboxIcon)
                    .SetOnClickListener(new NavigationOnClickListener(_carContext, ScreenManager, AndroidAutoScreenEnums.Inbox))
                    .Build();

                // Create action strip
                var actionStrip = new ActionStrip.Builder()
                    .AddAction(favouritesAction)
                    .AddAction(inboxAction)
                    .Build();

                var itemBuilderList = new ItemList.Builder();

                // Each device becomes one browsable row. If the list is empty, the item list shows
                // the NoDevicesTitle message in place of rows.
                foreach ( var device in _devices )
                {
                    CarIcon carIcon;

                    string imageUri = device.ImageUri;
                    // Removes every ".jpg" and ".png" from the stored image name, not just a
                    // trailing one. For example, "gate.png" becomes "gate".
                    imageUri = imageUri.Replace(".jpg", "").Replace(".png", "");
                    // Looks up a public static field with that exact name on the generated
                    // drawable constant class. A name with no matching drawable resource returns
                    // null.
                    FieldInfo field = typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Drawable).GetField(imageUri);
                    if ( field == null )
                    {
                        // Uses the generic mobilephone drawable when no drawable matches the
                        // device's image name.
                        IconCompat iconCompat = IconCompat.CreateWithResource(_carContext, Resource.Drawable.mobilephone);
                        carIcon = new CarIcon.Builder(iconCompat).Build();
                    }
                    else
                    {
                        // The field is static, so GetValue takes null. Its value is the integer
                        // resource id passed to CreateWithResource.
                        int value = (int)field.GetValue(null);
                        IconCompat iconCompat = IconCompat.CreateWithResource(_carContext, value);
                        carIcon = new CarIcon.Builder(iconCompat).Build();
                    }

                    // Null names and descriptions become empty strings before they reach the row
                    // builder. The click listener receives the device Uuid so it can navigate to
                    // that device.
                    itemBuilderList.AddItem(new Row.Builder()
                        .SetTitle(device.Name ?? "")
                        .SetBrowsable(true)
                        .SetImage(carIcon, Row.ImageTypeLarge)
                        .AddText(device.Description ?? "")
                        .SetOnClickListener(new NavigationOnClickListener(_carContext, ScreenManager, device.Uuid))
                        .Build());
                }

                var itemList = itemBuilderList.SetNoItemsMessage(LanguageResource.NoDevicesTitle).Build();

                var listTemplateBuilder = new ListTemplate.Builder()
                    .SetHeaderAction(Action.AppIcon)
                    .SetTitle(LanguageResource.MyDevices)
                    .SetSingleList(itemList);
                // The strip is attached only when the caller asked for it. Otherwise the template
                // has a header and the list alone.
                if ( _showActionStrip )
                {
                    listTemplateBuilder.SetActionStrip(actionStrip);
                }

                return listTemplateBuilder.Build();
            }
            catch ( System.Exception ex )
            {
                // Any failure above, including the device query or a resource lookup, ends here.
                // The host still gets a valid MessageTemplate with an alarm icon.
                _loggerService.LogException("Devices Screen On Get Template:", ex);
                var exceptionIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.ActiveAlarm)).Build();
                return new MessageTemplate.Builder(LanguageResource.CarExceptionMessage)
                    .SetHeaderAction(Action.AppIcon)
                    .SetTitle(LanguageResource.CarExceptionTitle)
                    .SetIcon(exceptionIcon)
                    .Build();
            }
        }

        #endregion
    }
}
