/*
 * Flat record of one stored notification for a version 1 backup; Type is kept as a plain int, and
 * the operator is referenced by Guid and name rather than by object.
 */
using LorviVio.Firmware.Enums;


namespace LorviVio.Models.Backups.V1
{
    public class NotificationModelBackupV1
    {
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
    }
}
