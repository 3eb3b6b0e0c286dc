/*
 * Returns notification payloads as a list and clears them through a separate call.
 */
using LorviVio.Models;
using System.Collections.Generic;

namespace LorviVio.Interfaces;

public interface IBackgroundNotificationService
{   
    List<NotificationPayloadModel> GetNotification();

    void ClearNotifications();
}
