/*
 * Receives the result of a car permission request. When nothing was rejected, it starts BLE
 * scanning and resets navigation so the devices screen sits directly above the root.
 */
using AndroidX.Car.App;
using LorviVio.Interfaces;
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Screens;
using LorviVio.Platforms.Android.AndroidAuto.Services;
using Prism.Ioc;

namespace LorviVio.Platforms.Android.AndroidAuto.Listeners;

internal class OnRequestPermissionsListener : Java.Lang.Object, IOnRequestPermissionsListener
{
	private readonly CarContext _carContext;
	private readonly ScreenManager _screenManager;

    public OnRequestPermissionsListener(CarContext carContext, ScreenManager screenManager)
    {
		_carContext = carContext;
		_screenManager = screenManager;
    }

    public void OnRequestPermissionsResult(IList<string?> grantedPermissions, IList<string?> rejectedPermissions)
	{
		// Any rejected permission leaves the current screen and scanning untouched.
		if(rejectedPermissions.Count > 0) { return; }

		IBackgroundMediatorService service = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();

		service.StartBleScanning();
		NavigateToDefaultScreen();
	}

	private void NavigateToDefaultScreen()
	{
        // The navigation context root is set to Devices to match the devices screen pushed after
        // PopToRoot.
        AndroidAutoNavigationContext.GetNavigationContext.SetRootOfNavigationStack(AndroidAutoScreenEnums.Devices);
        _screenManager.PopToRoot();
        _screenManager.Push(new AndroidAutoDevicesScreen(_carContext, true));
    }
}
