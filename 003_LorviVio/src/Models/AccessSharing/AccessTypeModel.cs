using LorviVio.Enums.AccessSharing;

namespace LorviVio.Models.AccessSharing
{
    /// <summary>
    /// Represents the access type configuration for sharing access to a device.
    /// </summary>
    public class AccessTypeModel
    {
        /// <summary>
        /// Gets or sets the type of access granted when shared (e.g. time-based, trigger-based, repeating time based).
        /// </summary>
        public AccessTypeEnum AccessType { get; set; }

        /// <summary>
        /// Gets or sets the number of actions allowed at a time for trigger-based sharing.
        /// </summary>
        public int? ActionCount { get; set; }

        /// <summary>
        /// Gets or sets the start time in UTC for when the access is valid for time-based sharing.
        /// </summary>
        public DateTime? StartTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the end time in UTC for when the access is valid for time-based sharing.
        /// </summary>
        public DateTime? EndTimeUtc { get; set; }

        /// <summary>
        /// Gets or sets the type of device being shared (e.g. Operator or Action).
        /// </summary>
        public ShareDeviceTypeEnum DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the collections of available, free, timebarred times.
        /// </summary>
        public List<TimeWindowCollection> TimeWindowCollections { get; set; }

        /// <summary>
        /// Gets or set when time windows were modified. Signals functions to recalculate window maximums
        /// and merge overlaps.
        /// </summary>
        public bool? TimeWindowsEdited { get; set; }
    }
}
