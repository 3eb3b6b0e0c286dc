/*
 * Checks and requests the app's exemption from Android battery optimization, and opens the system
 * screens for location, Wi-Fi and the app's own settings. The startup request path records in
 * preferences that it has run, so the startup prompt appears only once while that preference is
 * kept.
 */
using Android.App;
using Application = Android.App.Application;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using LorviVio.Interfaces;

namespace LorviVio.Services.PermissionService;

internal class PermissionService : IPermissionService
{
   public bool CheckBatteryOptimizationPermission()
   {
      var packageName = Application.Context.PackageName;

      var powerManager = (PowerManager?)Application.Context.GetSystemService(Context.PowerService);

      // False when the power service is unavailable.
      return powerManager != null && powerManager.IsIgnoringBatteryOptimizations(packageName);
   }

   public bool RequestBatteryOptimizationPermission(bool onStart = false)
   {
      // At startup the prompt is offered only the first time; later startup calls return false
      // without checking the current state.
      if (onStart)
      {
         var status = Microsoft.Maui.Storage.Preferences.Get("BatteryOptimizationRequestedFromStartup", false);

         if (!status)
         {
            Microsoft.Maui.Storage.Preferences.Set("BatteryOptimizationRequestedFromStartup", true);
         }
         else
         {
            return false;
         }

      }


      return ShowBatteryOptimizationIntent();
   }

   public bool IsAboveOrEqualToAndroid12()
   {
      return (int)Build.VERSION.SdkInt >= 31;
   }

   private bool ShowBatteryOptimizationIntent()
   {
      var packageName = Application.Context.PackageName;

      // The prompt is only launched on API 31 (Android 12) and later; on older versions the method
      // just reports the current state.
      if ((int)Build.VERSION.SdkInt >= 31)
      {
         var myIntent = new Intent();
         myIntent.SetAction(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
         myIntent.SetData(Android.Net.Uri.Parse("package:" + packageName));
         // StartActivityForResult returns at once, so the check below reports the state from
         // before the user has answered.
         Platform.CurrentActivity.StartActivityForResult(myIntent, 789);
      }

      return CheckBatteryOptimizationPermission();
   }

   public void ShowLocationSettings()
   {
      var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
      // NewTask is required because the screen is started from the application context rather than
      // from an activity.
      intent.AddFlags(ActivityFlags.NewTask);
      Application.Context.StartActivity(intent);
   }

   public void ShowAppDetailSettings()
   {
      AppInfo.ShowSettingsUI();
   }

   public void ShowWifiSettings()
   {
      var intent = new Intent(Android.Provider.Settings.Panel.ActionWifi);
      intent.AddFlags(ActivityFlags.NewTask);
      Application.Context.StartActivity(intent);
   }
}
