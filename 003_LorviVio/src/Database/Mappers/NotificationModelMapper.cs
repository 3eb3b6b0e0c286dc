/*
 * Moves notifications between the app model and the V2 database record, copying the same twelve
 * properties in each direction with no conversion, so a round trip keeps every copied field.
 */
using LorviVio.Database.Models.V2;
using LorviVio.Models;

namespace LorviVio.Database.Mappers;

public static class NotificationModelMapper
{
    /// <summary>
    /// Timestamp, read state and urgency are stored exactly as given; nothing here sets or adjusts
    /// them, so marking a notification read means changing the model before calling this.
    /// </summary>
    public static NotificationModelDbV2 ToDb(NotificationModel notificationModel) => new()
    {
        Id = notificationModel.Id,
        Type = notificationModel.Type,
        OperatorGuid = notificationModel.OperatorGuid,
        OperatorName = notificationModel.OperatorName,
        Title = notificationModel.Title,
        Description = notificationModel.Description,
        Timestamp = notificationModel.Timestamp,
        Read = notificationModel.Read,
        Urgent = notificationModel.Urgent,
        NotificationImage = notificationModel.NotificationImage,
        ProductCode = notificationModel.ProductCode,
        IsSystemNotification = notificationModel.IsSystemNotification
    };

    /// <summary>
    /// Rebuilds the model from a stored row; any model property outside these twelve is left at its
    /// default.
    /// </summary>
    public static NotificationModel FromDb(NotificationModelDbV2 notificationModelDb) => new()
    {
        Id = notificationModelDb.Id,
        Type = notificationModelDb.Type,
        OperatorGuid = notificationModelDb.OperatorGuid,
        OperatorName = notificationModelDb.OperatorName,
        Title = notificationModelDb.Title,
        Description = notificationModelDb.Description,
        Timestamp = notificationModelDb.Timestamp,
        Read = notificationModelDb.Read,
        Urgent = notificationModelDb.Urgent,
        NotificationImage = notificationModelDb.NotificationImage,
        ProductCode = notificationModelDb.ProductCode,
        IsSystemNotification = notificationModelDb.IsSystemNotification
    };
}
