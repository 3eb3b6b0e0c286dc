/*
 * Reports whether the app's own process is in the foreground by reading the importance Android
 * assigns to it; being visible also counts.
 */
using LorviVio.Interfaces;
namespace LorviVio.Services.AppStateService;

public class AppStateService : IAppStateService
{
  
   public bool IsInForeground()
   {
      var process = new Android.App.ActivityManager.RunningAppProcessInfo();
      Android.App.ActivityManager.GetMyMemoryState(process);

      return process.Importance == Android.App.Importance.Foreground || process.Importance == Android.App.Importance.Visible;
   }
}
