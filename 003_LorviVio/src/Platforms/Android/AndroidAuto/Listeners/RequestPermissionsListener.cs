/*
 * Handles the permission tap on the Android Auto screen. Bluetooth and location permissions matter
 * only when at least one stored device is neither GSM nor a demo operator. Any that are missing
 * are requested, with OnRequestPermissionsListener receiving the result, and this click ends
 * there. When nothing is missing, scanning starts for such devices and the devices screen becomes
 * the root of the car navigation stack.
 */
using System.Linq;
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Screens;
using LorviVio.Platforms.Android.AndroidAuto.Services;
using LorviVio.Utilities;
using Prism.Ioc;
using IOnClickListener = AndroidX.Car.App.Model.IOnClickListener;
using Permission = Android.Content.PM.Permission;

namespace LorviVio.Platforms.Android.AndroidAuto.Listeners;

class RequestPermissionsListener : Java.Lang.Object, IOnClickListener
{
    readonly CarContext _carContext;
    readonly ScreenManager _screenManager;
    readonly IBackgroundMediatorService _backgroundMediatorService;
    public RequestPermissionsListener(CarContext carContext, ScreenManager screenManager)
    {
        _carContext = carContext;
        _screenManager = screenManager;
        _backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
    }
    public void OnClick()
    {
        // Blocks until the device list has been fetched. With an empty list, no permission is
        // checked, no scan starts and the click goes straight to the devices screen.
        var containsNonDemoOperator = AsyncHelper.RunSync(async () => await _backgroundMediatorService.GetAllDevicesAsync()).Any(x => x.ProductType != ProductsEnum.GSM && !x.IsDemoOperator);
        var permissionsToBeRequested = new List<string>();
        if (containsNonDemoOperator)
        {
            if (_carContext.CheckSelfPermission(global::Android.Manifest.Permission.Bluetooth) != Permission.Granted)
            {
                permissionsToBeRequested.Add(global::Android.Manifest.Permission.Bluetooth);
            }
            if (_carContext.CheckSelfPermission(global::Android.Manifest.Permission.AccessCoarseLocation) != Permission.Granted)
            {
                permissionsToBeRequested.Add(global::Android.Manifest.Permission.AccessCoarseLocation);
            }
            if (_carContext.CheckSelfPermission(global::Android.Manifest.Permission.AccessFineLocation) != Permission.Granted)
            {
                permissionsToBeRequested.Add(global::Android.Manifest.Permission.AccessFineLocation);
            }
        }
        // Returning here means this click neither starts scanning nor navigates.
        if (permissionsToBeRequested.Count > 0)
        {
            _carContext.RequestPermissions(permissionsToBeRequested, new OnRequestPermissionsListener(_carContext, _screenManager));
            return;
        }
        if (containsNonDemoOperator)
        {
            _backgroundMediatorService.StartBleScanning();
        }
        NavigateToDefaultScreen();
    }
    /// <summary>
    /// Sets the navigation context root to Devices first, then clears pushed screens with
    /// PopToRoot, then pushes a new devices screen on top.
    /// </summary>
    void NavigateToDefaultScreen()
    {
        AndroidAutoNavigationContext.GetNavigationContext.SetRootOfNavigationStack(AndroidAutoScreenEnums.Devices);
        _screenManager.PopToRoot();
        _screenManager.Push(new AndroidAutoDevicesScreen(_carContext, true));
    }
}
