using LorviVio.Enums.AccessSharing;
using Prism.Mvvm;

namespace LorviVio.Models.AccessSharing
{
    /// <summary>
    /// Represents a log entry for access sharing, including details about the request and result.
    /// </summary>
    public class AccessLogModel : BindableBase
    {
        /// <summary>
        /// Unique identifier for the log entry.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the identifier for the shared access.
        /// </summary>
        public int? SharedAccessId { get; set; }

        /// <summary>
        /// Gets or sets the identifier for the user associated with shared access.
        /// </summary>
        public int? SharedAccessUserId { get; set; }

        /// <summary>
        /// Gets or sets the username of the user associated with the requesting number.
        /// </summary>
        private string _username;
        /// <summary>
        /// Username and DeviceType raise change notifications so bound views update when they are
        /// filled in later; the other properties do not notify.
        /// </summary>
        public string Username
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the type of device.
        /// </summary>
        private ShareDeviceTypeEnum _deviceType;
        public ShareDeviceTypeEnum DeviceType
        {
            get => _deviceType;
            set => SetProperty(ref _deviceType, value);
        }

        /// <summary>
        /// The phone number of the requesting user.
        /// </summary>
        public string RequestingNumber { get; set; }

        /// <summary>
        /// Timestamp in UTC when the access request was made.
        /// </summary>
        public DateTime TimeStampUtc { get; set; }

        /// <summary>
        /// Type of access requested.
        /// </summary>
        public AccessTypeEnum AccessType { get; set; }

        /// <summary>
        /// Identifier of the trigger associated with the access request.
        /// </summary>
        public int TriggerId { get; set; }

        /// <summary>
        /// Name or description of the trigger.
        /// </summary>
        public string TriggerName { get; set; }

        /// <summary>
        /// Result of the access request (e.g., granted, denied, error).
        /// </summary>
        public AccessLogResultEnum AccessLogResult { get; set; }

        /// <summary>
        /// Gets a value indicating whether the access request resulted in a warning.
        /// Warnings include invalid requests, failed attempts, or device offline status.
        /// </summary>
        public bool IsWarning
        {
            get
            {
                // Invalid, DeviceOffline and Failed count as warnings; any result not listed here
                // or in IsCritical is neither.
                switch (AccessLogResult)
                {
                    case AccessLogResultEnum.Invalid:
                    case AccessLogResultEnum.DeviceOffline:
                    case AccessLogResultEnum.Failed:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the access request was successful.
        /// </summary>
        public bool IsSuccess => AccessLogResult == AccessLogResultEnum.Success;

        /// <summary>
        /// Gets a value indicating whether the access request resulted in a critical error.
        /// Critical errors include depleted triggers, expired access, or manual revocation.
        /// </summary>
        public bool IsCritical
        {
            get
            {
                // These results mean the share itself stopped the request, which is why they are
                // kept apart from warnings.
                switch (AccessLogResult)
                {
                    case AccessLogResultEnum.TriggersDepleted:
                    case AccessLogResultEnum.TimeBasedExpired:
                    case AccessLogResultEnum.RepeatingTimeBarred:
                    case AccessLogResultEnum.ManuallyRevoked:
                    case AccessLogResultEnum.DeviceTimeBarred:
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}
