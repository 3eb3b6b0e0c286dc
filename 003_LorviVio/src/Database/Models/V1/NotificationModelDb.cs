/*
 * Stores one notification, with its title, description, timestamp, read and urgent flags, image,
 * product code and the operator it came from.
 */
using System;
using LorviVio.Firmware.Enums;
using SQLite;

namespace LorviVio.Database.Models.V1;

public class NotificationModelDb
{
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }

    /// <summary>
    /// Type is kept as a raw int, not an enum, so any value round-trips unchecked.
    /// </summary>
    public int Type { get; set; }
    public Guid OperatorGuid { get; set; }
    public string OperatorName { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public DateTime Timestamp { get; set; }
    public bool Read { get; set; }
    public bool Urgent { get; set; }
    public string NotificationImage { get; set; }
    public InfraVersionProductCodeEnum ProductCode { get; set; }

    public bool IsSystemNotification
    {
        get;
        set;
    }

    /// <summary>
    /// Copies every field except Id, including Read, so updating from a source overwrites the
    /// destination's read state.
    /// </summary>
    public static void Update(NotificationModelDb source, NotificationModelDb destination)
    {
        destination.Type = source.Type;
        destination.OperatorGuid = source.OperatorGuid;
        destination.OperatorName = source.OperatorName;
        destination.Title = source.Title;
        destination.Description = source.Description;
        destination.Timestamp = source.Timestamp;
        destination.Read = source.Read;
        destination.Urgent = source.Urgent;
        destination.NotificationImage = source.NotificationImage;
        destination.ProductCode = source.ProductCode;
        destination.IsSystemNotification = source.IsSystemNotification;
    }
}
