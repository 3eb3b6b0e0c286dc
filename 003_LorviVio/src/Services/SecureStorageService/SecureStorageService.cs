/*
 * Forwards key-value reads and writes to MAUI's secure storage. A failed read is retried once
 * after the shared preferences file named from the package name and the MAUI essentials suffix is
 * cleared. Every value in that file is lost, and an error on the retry propagates to the caller.
 */
using Android.App;
using Application = Android.App.Application;
using Microsoft.Maui.ApplicationModel;
using LorviVio.Interfaces;

namespace LorviVio.Services.SecureStorageService;

public class SecureStorageService : ISecureStorageService
{
   private ISecureStorage _instance;

   public SecureStorageService(ISecureStorage secureStorage)
   {
      _instance = secureStorage;
   }

   public async Task<string> GetAsync(string key)
   {
      string? secureValue;
      try
      {
         secureValue = await _instance.GetAsync(key);

      }
      catch (Exception ex)
      {

         _ = ex;

         string packageName = AppInfo.Current.PackageName;
         // Mode 0 opens the preferences privately to this app.
         var sharedPreferences = Application.Context.GetSharedPreferences(packageName + ".microsoft.maui.essentials.preferences", 0);

         sharedPreferences?.Edit()?.Clear()?.Commit();

         secureValue = await _instance.GetAsync(key);
      }

      // The value can be null when the key is absent; the null-forgiving operator hides that from
      // callers.
      return secureValue!;
   }

   public async Task SetAsync(string key, string value)
   {
      await _instance.SetAsync(key, value);

   }

   public bool Remove(string key)
   {
      return _instance.Remove(key);
   }

   public void RemoveAll()
   {
      _instance.RemoveAll();
   }
}
