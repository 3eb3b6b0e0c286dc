/*
 * Stores one notification tied to an operator by OperatorGuid, with a title, description,
 * timestamp, read and urgent flags, an image and the product code. Update copies every column
 * except Id onto an existing row.
 */
using LorviVio.Firmware.Enums;
using SQLite;


namespace LorviVio.Database.Models.V2
{
    public class NotificationModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Type is kept as a raw int, so any value is stored and returned unchanged without an enum
        /// check.
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// OperatorGuid is indexed for listing one operator's notifications.
        /// </summary>
        [Indexed]
        public Guid OperatorGuid { get; set; }

        public string OperatorName { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime Timestamp { get; set; }

        public bool Read { get; set; }

        public bool Urgent { get; set; }

        public string NotificationImage { get; set; }

        public InfraVersionProductCodeEnum ProductCode { get; set; }

        public bool IsSystemNotification { get; set; }

        //update
        public static void Update(NotificationModelDbV2 source, NotificationModelDbV2 destination)
        {
            //data
            destination.Type = source.Type;
            destination.OperatorGuid = source.OperatorGuid;
            destination.OperatorName = source.OperatorName;
            destination.Title = source.Title;
            destination.Description = source.Description;
            destination.Timestamp = source.Timestamp;
            // Read is overwritten too, so an update from a source with Read false marks the
            // destination unread again.
            destination.Read = source.Read;
            destination.Urgent = source.Urgent;
            destination.NotificationImage = source.NotificationImage;
            destination.ProductCode = source.ProductCode;
            destination.IsSystemNotification = source.IsSystemNotification;
        }
    }
}
