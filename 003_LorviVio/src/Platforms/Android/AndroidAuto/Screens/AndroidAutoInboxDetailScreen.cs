/*
 * Shows the full text of one inbox notification, with the icon of the operator it belongs to.
 * OnGetTemplate looks up the operator synchronously on every call. It then resolves the operator's
 * image name to a drawable through reflection, falls back to a default icon, and returns a message
 * template with a back header action. Any failure returns the localized error message instead.
 * Disposing the screen clears the mediator's TapLock.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using LorviVio.Interfaces;
using LorviVio.Models;
using Prism.Ioc;
using System.Reflection;
using AndroidX.Core.Graphics.Drawable;
using Action = AndroidX.Car.App.Model.Action;
using LorviVio.Utilities;

namespace LorviVio.Platforms.Android.AndroidAuto.Screens
{
    internal class AndroidAutoInboxDetailScreen : Screen
    {
        private readonly NotificationModel? _message;
        private readonly IBackgroundMediatorService? _backgroundMediatorService;
        private readonly ILoggerService? _loggerService;
        private readonly CarContext? _carContext;

        public AndroidAutoInboxDetailScreen(CarContext carContext, NotificationModel message) : base(carContext)
        {
            _carContext = carContext;

            _message = message;
            _backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
            _loggerService = _backgroundMediatorService.GetLoggerService();
        }

        protected override void Dispose(bool disposing)
        {
            _backgroundMediatorService.TapLock = false;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the template fresh on each call, not from a cached copy, so it blocks on the
        /// operator lookup every time the host asks.
        /// </summary>
        public override ITemplate OnGetTemplate()
        {
            try
            {
                // AsyncHelper.RunSync waits for the async operator lookup, because OnGetTemplate
                // must return its template synchronously.
                var op = AsyncHelper.RunSync(async () =>
                    await _backgroundMediatorService.GetOperatorAsync(_message.OperatorGuid));

                var iconUri = op.ImageUri;
                // Removes ".jpg" and ".png" so the image name matches a drawable field name. For
                // example, "logo.png" becomes "logo".
                iconUri = iconUri.Replace(".jpg", "").Replace(".png", "");

                var id = typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Drawable).GetField(iconUri);

                CarIcon.Builder carIconBuilder;

                // Uses the mc_default drawable when the name has no matching resource field.
                if (id == null)
                {
                    carIconBuilder = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.mc_default));
                }
                else
                {
                    var intId = (int)id.GetValue(null);
                    carIconBuilder = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, intId));
                }

                var carIcon = carIconBuilder.Build();

                // The title joins the notification title and its timestamp in the general "G"
                // format, which depends on the culture. For example: "Alarm - 1/2/2024 3:04:05
                // PM".
                return new MessageTemplate.Builder(_message.Description)
                    .SetHeaderAction(Action.Back)
                    .SetTitle(_message.Title + " - " + _message.Timestamp.ToString("G"))
                    .SetIcon(carIcon)
                    .Build();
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
    }
}
