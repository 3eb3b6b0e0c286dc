/*
 * Shows a message asking the driver to park and accept permissions. Its one action works only
 * while parked and hands the request to a RequestPermissionsListener built on this screen's
 * ScreenManager. The template is built anew on each OnGetTemplate call, and any failure while
 * building it yields a generic error message instead.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using AndroidX.Core.Graphics.Drawable;
using LorviVio.Interfaces;
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Listeners;
using LorviVio.Platforms.Android.AndroidAuto.Services;
using LorviVio.Resources.LanguageResources;
using Prism.Ioc;
using _Microsoft.Android.Resource.Designer;
using Action = AndroidX.Car.App.Model.Action;

namespace LorviVio.Platforms.Android.AndroidAuto.Screens;

internal class AndroidAutoPermissionsScreen : Screen
{
	private readonly CarContext _carContext;
	private readonly IBackgroundMediatorService _backgroundMediatorService;
	private readonly ILoggerService _loggerService;

	public AndroidAutoPermissionsScreen(CarContext carContext) : base(carContext)
	{
		_carContext = carContext;
        _backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
		_loggerService = _backgroundMediatorService.GetLoggerService();
	}

	protected override void Dispose(bool disposing)
	{
		// Clears the shared TapLock when the screen goes away, as the operator screen also does.
		_backgroundMediatorService.TapLock = false;
		base.Dispose(disposing);
	}

	public override ITemplate OnGetTemplate()
	{
		try
		{
			var icon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.ic_help_fill0_wght800_grad0_opsz48)).Build();

			var acceptPermissions = new Action.Builder()
											.SetTitle(LanguageResource.AcceptPermissions)
											.SetOnClickListener(
												ParkedOnlyOnClickListener.Create(new RequestPermissionsListener(_carContext, ScreenManager)))
											.Build();

			return new MessageTemplate.Builder(LanguageResource.ParkVehicleToAcceptPermissions)
									.SetHeaderAction(Action.AppIcon)
									.SetTitle(LanguageResource.Permissions)
									.SetIcon(icon)
									.AddAction(acceptPermissions)
									.Build();	
		}
		catch (Exception e)
		{
			// Logs the error and falls back to an error template without the accept action.
			_loggerService.LogException("OnGetTemplate Exception", e);

			var exceptionIcon = new CarIcon.Builder(
					IconCompat.CreateWithResource(_carContext, Resource.Drawable.ic_help_fill0_wght800_grad0_opsz48))
					.Build();

			return new MessageTemplate.Builder(LanguageResource.CarExceptionMessage)
									.SetHeaderAction(Action.AppIcon)
									.SetTitle(LanguageResource.CarExceptionTitle)
									.SetIcon(exceptionIcon)
									.Build();
		}
	}
}
