/*
 * Lists the device's notification ringtones by title and plays either the system default
 * notification sound or a chosen tone. GetCustomNotificationTones fills a title cache and,
 * alongside it, a list pairing each title with its index in the ringtone manager.
 * PreviewCustomNotificationTone looks tones up by title in that list, so it finds nothing until
 * the list has been built. PlayCustomNotificationTone instead takes a stored index and treats it
 * as one-based.
 */
using Android.Media;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Services.CustomNotificationService;
internal class CustomNotificationService : ICustomNotificationService
{
   private readonly List<CustomRingtoneModel> _customRingtones = new List<CustomRingtoneModel>();

   /// <summary>
   /// Reused once non-empty; an empty result is rebuilt on every call.
   /// </summary>
   private List<string> _ringToneCache = new List<string>();

   public async Task<List<string>> GetCustomNotificationTones()
   {
      if (_ringToneCache.Any())
      {
         return _ringToneCache;
      }

      // The query runs on a worker thread, but .Result blocks the caller until it finishes, so the
      // method completes synchronously.
      _ringToneCache = Task.Run(() =>
      {

         var ringtoneManager = new RingtoneManager(Platform.AppContext);

         ringtoneManager.SetType(RingtoneType.Notification);

         var cursor = ringtoneManager.Cursor;

         var result = new List<string>();
         if (cursor == null)
         {
            return result;
         }

         for (int i = 0; i < cursor.Count; i++)
         {
            // Ringtones without a title are skipped, so a title's position in the result list can
            // differ from the manager index i stored with it.
            var title = ringtoneManager?.GetRingtone(i)?.GetTitle(Platform.AppContext);

            if (title == null)
               continue;

            result.Add(title);
            _customRingtones.Add(new CustomRingtoneModel() { Index = i, Title = title });
         }

         return result;
      }).Result;

      return _ringToneCache;
   }



   public void PlayCustomNotificationTone(string customTone, int customToneIndex)
   {
      var ringtoneManager = new RingtoneManager(Platform.AppContext);
      ringtoneManager.SetType(RingtoneType.Notification);
      // ringtone: Type 2 for notification

      if (customTone.Equals(LanguageResource.Default))
      {
         var uri = RingtoneManager.GetActualDefaultRingtoneUri(Platform.AppContext, RingtoneType.Notification);

         // Play Ringtone
         var ringtone = RingtoneManager.GetRingtone(Platform.AppContext, uri);

         ringtone?.Play();

         return;


      }


      var output = ringtoneManager.Cursor;


      // customToneIndex is one-based: zero or less, or a position with no ringtone, falls through
      // to the default notification sound. Example: 3 plays the manager's ringtone at position 2.
      if (customToneIndex > 0)
      {
         var customNotificationTone = ringtoneManager.GetRingtone(customToneIndex - 1);

         if (customNotificationTone != null)
         {
            customNotificationTone.Play();
            return;
         }
      }

      var notificationRingtoneUri = RingtoneManager.GetActualDefaultRingtoneUri(Platform.AppContext, RingtoneType.Notification);

      // Play Ringtone
      var notificationRingtone = RingtoneManager.GetRingtone(Platform.AppContext, notificationRingtoneUri);

      notificationRingtone?.Play();
   }

   /// <summary>
   /// Matches the tone by title in the list built by GetCustomNotificationTones, and stops silently
   /// when the title is not there.
   /// </summary>
   public void PreviewCustomNotificationTone(string customTone)
   {
      var ringtoneManager = new RingtoneManager(Platform.AppContext);
      ringtoneManager.SetType(RingtoneType.Notification);
      // ringtone: Type 2 for notification

      if (customTone.Equals(LanguageResource.Default))
      {
         var uri = RingtoneManager.GetActualDefaultRingtoneUri(Platform.AppContext, RingtoneType.Notification);

         // Play Ringtone
         var ringtone = RingtoneManager.GetRingtone(Platform.AppContext, uri);

         ringtone?.Play();

         return;
      }

      var notifications = ringtoneManager.Cursor;

      var customRingtone = _customRingtones.FirstOrDefault(x => x.Title == customTone);

      if (customRingtone == null)
      {
         return;
      }

      ringtoneManager.GetRingtone(customRingtone.Index)?.Play();
   }
}
