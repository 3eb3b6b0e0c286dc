/*
 * Runs one Android Auto session. It chooses the first screen from the stored devices and the
 * user's default home view, and starts BLE and GSM polling through the background mediator
 * service. It listens on the event aggregator for BLE scanning exceptions and for toast requests.
 * On a BLE exception it cycles the Bluetooth adapter. It shows each toast on the main thread. The
 * navigation stack root is set here, before the first screen is returned.
 */
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using AndroidX.Car.App;
using LorviVio.Enums;
using LorviVio.Events;
using LorviVio.Events.Toasts;
using LorviVio.Interfaces;
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Screens;
using LorviVio.Platforms.Android.AndroidAuto.Services;
using LorviVio.Utilities;
using Prism.Events;
using Prism.Ioc;

namespace LorviVio.Platforms.Android.AndroidAuto.Sessions
{
    internal class AndroidAutoSession : Session
    {
        #region Properties

        private readonly IBackgroundMediatorService _backgroundMediatorService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Null until a session starts BLE scanning or the exception handler finds the needed
        /// permissions granted. RestartBleAdapter does nothing while it is null.
        /// </summary>
        private BluetoothManager? _bluetoothManager;
        private readonly ILoggerService _loggerService;
        private readonly ITaskManager _taskManager;

        #endregion
        #region Constructor

        public AndroidAutoSession()
        {
            _backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
            _taskManager = ContainerLocator.Container.Resolve<ITaskManager>();
            _eventAggregator = _backgroundMediatorService.GetEventAggregator();
            _loggerService = _backgroundMediatorService.GetLoggerService();

            // Subscribed once per session in the constructor, so each session instance adds its
            // own handlers to the shared aggregator.
            _eventAggregator.GetEvent<BleScanningExceptionEvent>().Subscribe(BleExceptionScanningEventHandler);
            _eventAggregator.GetEvent<LongToastEvent>().Subscribe(LongToastMessageEventHandler);
            _eventAggregator.GetEvent<ShortToastEvent>().Subscribe(ShortToastMessageEventHandler);
        }


        #endregion
        #region Public Methods

        /// <summary>
        /// Returns the first screen. No devices gives a devices list without an action strip.
        /// Non-GSM, non-demo devices need Bluetooth and location permissions first. Otherwise the
        /// stored default home view decides the screen.
        /// </summary>
        public override Screen OnCreateScreen(Intent? intent)
        {
            try
            {
                var backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
                var devices = AsyncHelper.RunSync(() => backgroundMediatorService.GetAllDevicesAsync());

                // Returns before any scanning or polling starts and before the navigation root is
                // set.
                if ( devices.Count == 0 )
                    return new AndroidAutoDevicesScreen(CarContext, false);

                //If Operator Type is anything but GSM
                if ( devices.Any(x => x.ProductType != ProductsEnum.GSM && x.IsDemoOperator == false) )
                {
                    //Android App 12 requires permissions to be set
                    if ( Microsoft.Maui.Devices.DeviceInfo.Version.Major >= 12 )
                    {
                        // All three permissions must be granted. A single missing one sends the
                        // user to the permissions screen, and BLE scanning does not start.
                        var btPermission = CarContext.CheckSelfPermission(global::Android.Manifest.Permission.Bluetooth);
                        var coarsePermission = CarContext.CheckSelfPermission(global::Android.Manifest.Permission.AccessCoarseLocation);
                        var finePermission = CarContext.CheckSelfPermission(global::Android.Manifest.Permission.AccessFineLocation);
                        if ( btPermission != Permission.Granted || coarsePermission != Permission.Granted || finePermission != Permission.Granted )
                        {
                            return new AndroidAutoPermissionsScreen(CarContext);
                        }
                    }

                    //Start BLE scanning exception handler
                    _bluetoothManager = CarContext.GetSystemService(Context.BluetoothService) as BluetoothManager;
                    // Not awaited. The method returns at its first await, so StartBleScanning runs
                    // while the adapter is still being disabled and re-enabled.
                    RestartBleAdapter();

                    //Start BLE scanning in the background mediator service
                    backgroundMediatorService.StartBleScanning();
                }

                //Start GSM scanning in the background mediator service
                backgroundMediatorService.StartGsmPolling();

                var navigationContext = AndroidAutoNavigationContext.GetNavigationContext;

                // The enum value chooses both the navigation root and the matching screen. An
                // unrecognised value falls back to Devices, like Home does.
                switch ( AsyncHelper.RunSync(backgroundMediatorService.GetDefaultHomeViewAsync) )
                {
                    case DefaultHomeViewEnum.Favorites:
                        navigationContext.SetRootOfNavigationStack(AndroidAutoScreenEnums.Favourites);
                        return new AndroidAutoFavouritesScreen(CarContext);

                    case DefaultHomeViewEnum.Home:
                        navigationContext.SetRootOfNavigationStack(AndroidAutoScreenEnums.Devices);
                        return new AndroidAutoDevicesScreen(CarContext, true);

                    case DefaultHomeViewEnum.Inbox:
                        navigationContext.SetRootOfNavigationStack(AndroidAutoScreenEnums.Inbox);
                        return new AndroidAutoInboxScreen(CarContext);

                    default:
                        navigationContext.SetRootOfNavigationStack(AndroidAutoScreenEnums.Devices);
                        return new AndroidAutoDevicesScreen(CarContext, true);
                }
            }
            catch ( System.Exception ex )
            {
                _loggerService.LogException("On Create Screen:", ex);
                // Any failure, including the device query or a permission check, is logged and the
                // user lands on the permissions screen.
                return new AndroidAutoPermissionsScreen(CarContext);
            }
        }

        #endregion
        #region Event Handlers

        private void BleExceptionScanningEventHandler()
        {
            var carMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
            var devices = AsyncHelper.RunSync(() => carMediatorService.GetAllDevicesAsync());

            // default(Permission) is Permission.Granted (0). When there are only GSM or demo
            // devices, the Bluetooth check is skipped and coarse location is checked next.
            Permission currentPermissionLevel = default;
            if ( devices.Any(x => x.ProductType != ProductsEnum.GSM && x.IsDemoOperator == false) )
            {
                currentPermissionLevel = CarContext.CheckSelfPermission(global::Android.Manifest.Permission.Bluetooth);
            }
            if ( currentPermissionLevel == Permission.Granted )
            {
                currentPermissionLevel = CarContext.CheckSelfPermission(global::Android.Manifest.Permission.AccessCoarseLocation);
            }

            // Gets the Bluetooth manager only if none is stored yet and the checked permissions
            // are granted. The restart below is skipped while it stays null.
            if ( _bluetoothManager == null && currentPermissionLevel == Permission.Granted )
            {
                _bluetoothManager = CarContext.GetSystemService(Context.BluetoothService) as BluetoothManager;
            }

            _loggerService?.LogEvent("AndroidAutoSession.BleExceptionScanningEventHandler", "Android Auto BLE exception, restarting adapter.");
            RestartBleAdapter();
        }

        /// <summary>
        /// async void, so callers cannot await it. Errors thrown after the delay are caught here
        /// and logged.
        /// </summary>
        private async void RestartBleAdapter()
        {
            try
            {
                if ( _bluetoothManager != null )
                {
                    _bluetoothManager?.Adapter?.Disable();
                    // Waits two seconds between disabling and re-enabling the adapter, so the two
                    // calls are not issued back to back.
                    await Task.Delay(2000);
                    _bluetoothManager?.Adapter?.Enable();
                }
            }
            catch ( System.Exception ex )
            {
                _loggerService.LogException("Restart Ble Adapter:", ex);
            }
        }

        /// <summary>
        /// Toast events can come from background threads, so the toast is built and shown on the
        /// main thread through the task manager. Nothing is shown while CarContext is null.
        /// </summary>
        private void LongToastMessageEventHandler(string message)
        {
            try
            {
                if ( CarContext == null )
                    return;

                _taskManager.InvokeOnMainThread(() =>
                {
                    CarToast carToast = CarToast.MakeText(CarContext, message, CarToast.LengthLong);
                    carToast.Show();
                });
            }
            catch ( System.Exception ex )
            {
                _loggerService.LogException("Long Toast Message Event Handler:", ex);
            }
        }

        /// <summary>
        /// Same as the long toast handler, but uses CarToast.LengthShort.
        /// </summary>
        private void ShortToastMessageEventHandler(string message)
        {
            try
            {
                if ( CarContext == null )
                    return;

                _taskManager.InvokeOnMainThread(() =>
                {
                    CarToast carToast = CarToast.MakeText(CarContext, message, CarToast.LengthShort);
                    carToast.Show();
                });
            }
            catch ( System.Exception ex )
            {
                _loggerService.LogException("Short Toast Message Event Handler:", ex);
            }
        }

        #endregion
    }
}
