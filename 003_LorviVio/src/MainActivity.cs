/*
 * Launcher activity for the Android app. On creation it installs the splash screen, hooks back
 * handling, requests device permissions, sets the fingerprint plugin's activity resolver and
 * creates notification channels. Back presses pop a modal or page first; at the root, a second
 * press within two seconds ends the task and the process. Activity results are routed by request
 * code, where 9637 is the same code given to GoogleClientManager.Initialize at startup.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Lifecycle;
using Plugin.Fingerprint;
using Prism.Events;
using Prism.Ioc;
using Shiny;

namespace LorviVio
{
    [Register("com.velnevel.dranonoremote.MainActivity")]
    [Activity(Theme = "@style/SplashTheme", MainLauncher = true, ResizeableActivity = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleInstance)]
    [IntentFilter(new[] { "SHINY_LOCAL_NOTIFICATION_CLICK" }, Categories = new[] { Android.Content.Intent.CategoryDefault })]
    public class MainActivity : MauiAppCompatActivity
    {
        // Unix time in milliseconds of the last root-level back press that showed the toast. It
        // starts at 0, so the first press never exits.
        private long _backPressed;
        // Exit window in milliseconds. A press at 10,000 followed by one at 11,500 exits, since
        // 12,000 is later; a second press at 12,500 shows the toast again instead.
        private const int Delay = 2000;




        protected override void OnCreate(Bundle? savedInstanceState)
        {
            // Called before base.OnCreate, as the AndroidX splash screen API requires.
            AndroidX.Core.SplashScreen.SplashScreen.InstallSplashScreen(this);



            base.OnCreate(savedInstanceState);

            //OnBackPressedDispatcherHandler
            if (OperatingSystem.IsAndroidVersionAtLeast(33))
            {
                // Registered only from API 33, where the OnBackPressed override below is
                // deprecated.
                OnBackPressedDispatcher.AddCallback(this, new Platforms.Android.BackPressedCallback(this));
            }

            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {

                // Requested in a single call under request code 1. PostNotifications is wrapped in
                // a CA1416 suppression because the surrounding guard only checks for API 23.
                string[] permissions = {
                    Android.Manifest.Permission.AccessCoarseLocation,
                    Android.Manifest.Permission.Bluetooth,
                    Android.Manifest.Permission.BluetoothScan,
                    Android.Manifest.Permission.BluetoothConnect,
                    Android.Manifest.Permission.BluetoothAdmin,
                    Android.Manifest.Permission.AccessFineLocation,
                    Android.Manifest.Permission.RequestIgnoreBatteryOptimizations,
#pragma warning disable CA1416
                    Android.Manifest.Permission.PostNotifications,
#pragma warning restore CA1416
                    Android.Manifest.Permission.ForegroundService,
                };

                RequestPermissions(permissions, 1);
            }

            CrossFingerprint.SetCurrentActivityResolver(() => this);

            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
                LorviVio.Platforms.Android.NotificationChannelInitialization.InitialiseNotificationChannels(this);
        }

        [Obsolete]
        public override void OnBackPressed()
        {
            var navigationService = Microsoft.Maui.Controls.Application.Current?.MainPage?.Navigation;
            // A null navigation falls into this branch and does nothing, since PopAsync is reached
            // through the null-conditional call. The pops are not awaited.
            if (navigationService == null || navigationService.NavigationStack.Count > 1 || navigationService.ModalStack.Count > 0)
            {
                if (navigationService != null && navigationService.ModalStack.Count > 0)
                    navigationService.PopModalAsync();
                else
                    navigationService?.PopAsync();
            }
            else
            {
                if (_backPressed + Delay > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
                {
                    this.FinishAndRemoveTask();
                    // Kills the process after removing the task, so the next launch starts a fresh
                    // process.
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                }
                else
                {
                    // Tap again to exit
                    Android.Widget.Toast.MakeText(this.ApplicationContext, LorviVio.Resources.LanguageResources.LanguageResource.TapAgainToExit, Android.Widget.ToastLength.Short)?.Show();
                    _backPressed = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                }
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Android.Content.Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Code 789 publishes the battery-optimization event whatever the resultCode. The
            // resolved aggregator is null-checked before publishing.
            if (requestCode == 789)
            {
                Prism.Ioc.ContainerLocator.Current.Resolve<IEventAggregator>()?.GetEvent<Events.OnBatteryOptimizationPermissionChangedEvent>().Publish();
            }
            if (requestCode == 9637)
            {
                Plugin.GoogleClient.MAUI.GoogleClientManager.OnAuthCompleted(requestCode, resultCode, data);
            }
        }
    }
}
