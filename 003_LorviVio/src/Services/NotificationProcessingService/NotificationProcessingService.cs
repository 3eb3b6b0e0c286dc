/*
 * Handles incoming Android push payloads by their NotificationType: configuration refreshes,
 * operator notifications, airtime updates and system messages. Operator notifications are checked
 * against the database for a known operator and a duplicate sent time, then published and stored.
 * Unless the phone is silenced, they are also announced with the operator's chosen tone and
 * optional speech. Publishing raises NotificationGeneratedEvent at once and hands the database
 * insert to a background task guarded by a one-slot semaphore. The result is false for
 * configuration refreshes, duplicates, airtime updates and failures, and true otherwise.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Prism.Events;
using Prism.Ioc;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Events.Gsm;
using LorviVio.Firmware.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.AndroidNotifications;

namespace LorviVio.Services.NotificationProcessingService;

public class NotificationProcessingService : INotificationProcessingService
{
   /// <summary>
   /// Lets only one database insert run at a time across overlapping PublishNotification calls.
   /// </summary>
   private readonly SemaphoreSlim _dbWriteLock = new SemaphoreSlim(1, 1);
   private IDatabaseService _databaseService { get; set; }
   public NotificationProcessingService(IDatabaseService databaseService) : base()
   {
      _databaseService = databaseService;
   }

   public async Task<bool> ProcessOnRunning(NotificationPayloadModel notification)
   {
      return true;
   }

   public Task ProcessOnStartup()
   {
      return Task.CompletedTask;
   }

   public void ClearNotifications()
   {
   }

   public async Task<bool> Process(AndroidNotificationPayloadModel notification, bool isHuawei = false)
   {
      try
      {
         var notificationManager = (NotificationManager?)Platform.AppContext.GetSystemService(Context.NotificationService);

         // Only the Priority interruption filter counts as silent; other filter values do not.
         var isSilent = notificationManager != null && notificationManager.CurrentInterruptionFilter == InterruptionFilter.Priority;

         var isMutedOnDevice = false;

         var audioService = (AudioManager?)Platform.AppContext.GetSystemService(Context.AudioService);

         var notificationVolume = audioService?.GetStreamVolume(Android.Media.Stream.Notification);

         // A null volume, which happens when the audio service is missing, is not treated as
         // muted.
         if (notificationVolume == 0)
            isMutedOnDevice = true;

         var forceNotificationMute = isMutedOnDevice || isSilent;

         switch (notification.NotificationType)
         {
            case "CONFIG":
               //Configuration refreshed
               var gsmService = ContainerLocator.Container.Resolve<IGsmService>();
               gsmService.RequestConfigurationsFromServer();
               return false;
            case "NOTIFICATION":
               // The payload's DeviceId is the operator id; an unknown operator ends processing
               // with true and nothing is published.
               var @operator = await _databaseService.GetOperatorByIdAsync(notification.DeviceId);

               if (@operator == null)
               {
                  return true;
               }

               // A stored notification with the same operator and sent time counts as a duplicate.
               if (await _databaseService.GetNotificationByDeviceGuidAndTimeStampAsync(@operator.Uuid, notification.TimeSent) != null)
               {
                  //Exists Return Error
                  return false;
               }

               // Not awaited: publishing runs on while Process continues, and PublishNotification
               // looks the operator up again itself.
               PublishNotification(notification.DeviceId.ToString(), notification.Title, notification.Alert, notification.TimeSent);

               // A muted or silenced phone still gets the notification recorded, but no tone is
               // played and nothing is spoken.
               if (forceNotificationMute == true)
               {
                  return true;
               }



               var customNotificationService = ContainerLocator.Container.Resolve<ICustomNotificationService>();
               customNotificationService.PlayCustomNotificationTone(@operator.CustomNotificationTone, @operator.CustomNotificationToneIndex);

               // Speaks only while "read out push notifications" is on.
               var textToSpeechService = ContainerLocator.Container.Resolve<ITextToSpeechService>();
               if (@operator.TextToSpeechDeviceName)
               {
                  // The speech calls are not awaited, so they can still be running after Process
                  // returns; the name is started before the message.
                  _ = textToSpeechService.Speak(@operator.Name);
               }

               if (@operator.TextToSpeechMessage)
               {
                  _ = textToSpeechService.Speak(notification.Alert);
               }

               return true;
            case "AIRTIME":
               var eventAggregator = ContainerLocator.Container.Resolve<IEventAggregator>();

               if (eventAggregator == null)
                  break;

               // Subscribers receive the device id, with the alert text as the airtime message.
               eventAggregator.GetEvent<AirtimeRefreshedEvent>()
                  .Publish(new AirtimeRefreshedModel { DeviceId = notification.DeviceId, AirtimeMessage = notification.Alert });

               break;
            case "SYSTEM":
               // System notifications skip the operator lookup and are stored with empty operator
               // fields and the default image and product code.
               PublishNotification(notification.DeviceId.ToString(), notification.Title, notification.Alert, notification.TimeSent, true);
               return true;
            default:
               return true;
         }

         return false;
      }
      catch (Exception ex)
      {
         var loggerService = ContainerLocator.Container.Resolve<ILoggerService>();
         loggerService?.LogException("BackgroundNotificationService.Process", ex);
         return false;
      }
   }

   /// <summary>
   /// Builds the notification from the payload and, unless it is a system message, from the
   /// operator found by the parsed device id; for an unknown operator it publishes nothing.
   /// </summary>
   private async Task PublishNotification(string deviceId, string title, string message, DateTime timeSent, bool isSystemNotification = false)
   {
      OperatorModel? @operator = null;

      if (!isSystemNotification)
      {
         @operator = await _databaseService.GetOperatorByIdAsync(int.Parse(deviceId));
         if (@operator == null)
            return;
      }

      // Type is int.MaxValue for every notification built here, and the sent time is converted to
      // local time.
      var notification = new NotificationModel
      {
         OperatorGuid = @operator?.Uuid ?? Guid.Empty,
         OperatorName = @operator?.Name ?? "",
         Title = title,
         Description = message,
         Type = int.MaxValue,
         Timestamp = timeSent.ToLocalTime(),
         Read = false,
         Urgent = false,
         NotificationImage = @operator?.ImageUri ?? "centurion_helmet_padded",
         ProductCode = @operator?.ProductCode ?? InfraVersionProductCodeEnum.UNUSED1,
         IsSystemNotification = isSystemNotification
      };

      var eventAggregator = ContainerLocator.Container.Resolve<IEventAggregator>();
      // Listeners get the notification before it is written, so it can be shown even if the insert
      // later fails.
      eventAggregator?.GetEvent<NotificationGeneratedEvent>().Publish(notification);

      // The insert is started without being awaited, so PublishNotification finishes once the
      // event has been published.
      Task.Run(async () =>
      {
         // Writes are queued and run one at a time.
         await _dbWriteLock.WaitAsync();

         try
         {
            await _databaseService.AddNotificationAsync(notification);
         }
         finally
         {
            // Released in finally so that a failed insert does not block later writes.
            _dbWriteLock.Release();
         }

         return;
      });
   }
}
