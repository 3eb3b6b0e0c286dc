using LorviVio.Constants;
using LorviVio.Interfaces;
using LorviVio.Models.AndroidNotifications;
using Newtonsoft.Json;
using OneSignalSDK.DotNet;
using Prism.Ioc;
using OneSignalSDK.DotNet.Core.Notifications;

namespace LorviVio.Utilities;

/// <summary>
/// Keeps the OneSignal player id in the preference "AppOneSignalPlayerId", which
/// UserRegistrationService also reads directly.
/// </summary>
public static class OneSignalHelper
{
    public static string AppOneSignalPlayerId
    {
        get => Preferences.Get(nameof(AppOneSignalPlayerId), InitializationConstants.OnesignalPlayerIdUnavailable);
        private set => Preferences.Set(nameof(AppOneSignalPlayerId), value);
    }

    /// <summary>
    /// Stores the push subscription id, or "Unavailable" while OneSignal has none.
    /// </summary>
    public static void InitializeOneSignalId()
    {
        var playerId = OneSignal.User.PushSubscription.Id;
        AppOneSignalPlayerId = string.IsNullOrEmpty(playerId) ? InitializationConstants.OnesignalPlayerIdUnavailable : playerId;
    }

    /// <summary>
    /// A received push (a Google message whose custom data holds TIME_SENT, DEVICE_ID and NOTIFICATION_TYPE) goes to
    /// the notification processing; a push it does not keep is not shown.
    /// </summary>
    public static void ProcessReceivedNotification(object sender, NotificationWillDisplayEventArgs e)
    {
        var payload = JsonConvert.DeserializeObject<GoogleNotificationPayload>(e.Notification.RawPayload);
        var data = JsonConvert.DeserializeObject<AndroidNotificationCustomPayload>(payload.custom).a;
        var notification = new AndroidNotificationPayloadModel(int.Parse(data.DEVICE_ID), data.NOTIFICATION_TYPE, DateTime.Parse(data.TIME_SENT), payload.title, payload.alert);
        if (!AsyncHelper.RunSync(() => ContainerLocator.Container.Resolve<INotificationProcessingService>().Process(notification, false)))
            e.PreventDefault();
    }
}
