// The servers' records, as kept in <data>/state.json and as sent on the wire (the app's request and response models
// under 003_LorviVio/src/Models, with the same property names; enums travel as their numbers).
namespace Server;

internal sealed class State
{
    /// <summary>Users the app registered (AddOrUpdateRemotesUserUpdated), by number.</summary>
    public Dictionary<string, RemotesUser> RemotesUsers { get; set; } = [];
    /// <summary>Codes sent and not yet verified, by number.</summary>
    public Dictionary<string, PendingOtp> Otps { get; set; } = [];
    /// <summary>Tokens given for a verified code (the app's "OtpToken"), token to number.</summary>
    public Dictionary<string, string> OtpTokens { get; set; } = [];
    /// <summary>Phones registered with an OTP token (the app's "AccessToken"), by access token.</summary>
    public Dictionary<string, AppRegistration> AccessTokens { get; set; } = [];
    /// <summary>The published versions of each app, by AppName (the app asks for "{AppInfo.Name} Maui").</summary>
    public Dictionary<string, AppVersion> AppVersions { get; set; } = [];
    public List<Backup> Backups { get; set; } = [];
    public List<GsmDevice> GsmDevices { get; set; } = [];
    public List<SharedAccess> SharedAccesses { get; set; } = [];
    public List<AccessLog> AccessLogs { get; set; } = [];
}

internal sealed class PendingOtp
{
    public string Code { get; set; }
    public DateTime ExpiresUtc { get; set; }
}

internal sealed class AppRegistration
{
    public string Number { get; set; }
    public string AppName { get; set; }
    public string Build { get; set; }
    public string Device { get; set; }
    public DateTime RegisteredUtc { get; set; }
}

internal sealed class RemotesUser
{
    public string Number { get; set; }
    public string Country { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string OneSignalPlayerId { get; set; }
    public DateTime UpdateTime { get; set; }
    public bool? ConsentMarketingCommunications { get; set; }
    public bool? ConsentTechnicalBulletins { get; set; }
    public string Manufacturer { get; set; }
    public string DeviceModel { get; set; }
    public string DevicePlatform { get; set; }
    public string OperatingVersion { get; set; }
}

internal sealed class AppVersion
{
    public string AppName { get; set; }
    public string LatestAndroidVersion { get; set; }
    public string RequiredAndroidVersion { get; set; }
    public string LatestIosVersion { get; set; }
    public string RequiredIosVersion { get; set; }
    public string LatestHuaweiVersion { get; set; }
    public string RequiredHuaweiVersion { get; set; }
    public double LatestHuaweiUpdateSizeMegabytes { get; set; }
    public DateTime ModifiedDate { get; set; }
}

/// <summary>An online backup; without SerializedVersionedBackup it is the metadata the app asks for first.</summary>
internal sealed record Backup
{
    public int Version { get; set; }
    public string Name { get; set; }
    public string UserNumber { get; set; }
    public string Guid { get; set; }
    public bool IsSynced { get; set; }
    public DateTime LastSyncDate { get; set; }
    public DateTime CreatedDate { get; set; }
    public string SerializedVersionedBackup { get; set; }
}

/// <summary>A simulated Ultra (GSM) device: what it reports, who its users are and its IOs.</summary>
internal sealed class GsmDevice
{
    public int DeviceId { get; set; }
    public string Name { get; set; }
    /// <summary>The app's GsmDeviceTypeEnum (16 G-ULTRA 4G, 17 G-SPEAK ULTRA 4G, ...).</summary>
    public int DeviceType { get; set; }
    public string Imei { get; set; }
    /// <summary>Seconds between the app's IO state reads.</summary>
    public int RefreshPermission { get; set; }
    public bool Online { get; set; } = true;
    /// <summary>The device's own SIM number.</summary>
    public string SimNumber { get; set; }
    public int Signal { get; set; }
    public string Voltage { get; set; }
    /// <summary>0 internal, 1 external.</summary>
    public int Antenna { get; set; }
    public string Firmware { get; set; }
    public DateTime? AirtimeRequestedUtc { get; set; }
    public List<GsmUser> Users { get; set; } = [];
    public List<GsmIo> Ios { get; set; } = [];
}

internal sealed class GsmUser
{
    public string Number { get; set; }
    public bool Muted { get; set; }
    /// <summary>An administrator of the device (the app shows its info and SMS commands).</summary>
    public bool Admin { get; set; }
}

internal sealed class GsmIo
{
    public int IoNumber { get; set; }
    public string Name { get; set; }
    public GsmActionType Type { get; set; }
    public string OnStateName { get; set; }
    public string OffStateName { get; set; }
    public int ButtonImageId { get; set; }
    public int OnStateColor { get; set; }
    public int OffStateColor { get; set; }
    /// <summary>1 on, 0 off.</summary>
    public int State { get; set; }
}

internal sealed class SharedAccess
{
    public int Version { get; set; }
    public DateTime? CreatedDateUtc { get; set; }
    public DateTime? LastModifiedDateUtc { get; set; }
    public bool? AccessRevoked { get; set; }
    public DateTime? AccessRevokedDateUtc { get; set; }
    public ShareDeviceType ShareDeviceType { get; set; }
    public Guid Guid { get; set; }
    public AccessType Type { get; set; }
    public string DeviceName { get; set; }
    public DateTime? StartTimeUtc { get; set; }
    public DateTime? EndTimeUtc { get; set; }
    public int? MaximumTriggerCount { get; set; }
    public int? UltraDeviceId { get; set; }
    public string SmartSerialNumber { get; set; }
    public string SerializedSharedAccessPayload { get; set; }
    public List<SharedAccessUser> Users { get; set; } = [];
    public SharedAccessOwner Owner { get; set; }
    public List<TimeWindowCollection> TimeWindowCollections { get; set; }
    public bool? AccessRevokedByAdministrator { get; set; }
    public DateTime? AccessRevokedByAdministratorDateUtc { get; set; }

    public SharedAccessUser UserOf(string number) => Users?.FirstOrDefault(u => u.User?.Number == number);
}

internal sealed class SharedAccessOwner
{
    public string Name { get; set; }
    public bool NotificationsEnabled { get; set; }
    public int UserId { get; set; }
    public ShareUserInfo User { get; set; }
}

internal sealed class SharedAccessUser
{
    public bool? Removed { get; set; }
    public DateTime? RemovedDateUtc { get; set; }
    public string Name { get; set; }
    public bool Accepted { get; set; }
    public int? CurrentTriggerCount { get; set; }
    public int SharedAccessId { get; set; }
    public int UserId { get; set; }
    public ShareUserInfo User { get; set; }
}

internal sealed class ShareUserInfo
{
    public DateTime? CreatedDateUtc { get; set; }
    public string Number { get; set; }
    public string CountryCode { get; set; }
    public bool? Deleted { get; set; }
    public DateTime? DeletedDateUtc { get; set; }
    public DateTime? LastModifiedDateUtc { get; set; }
    public string OneSignalPlayerId { get; set; }
    public int PreferredLanguage { get; set; }
    public int? AppBuildTypeEnum { get; set; }
}

/// <summary>Windows repeat weekly: only their day of the week and time of day count.</summary>
internal sealed class TimeWindowCollection
{
    public int AccessShareId { get; set; }
    public Guid Guid { get; set; }
    public bool IsInverted { get; set; }
    public DateTime LastModifiedDateUtc { get; set; }
    public List<TimeWindow> TimeWindows { get; set; }
}

internal sealed class TimeWindow
{
    public int Id { get; set; }
    public DateTime StartTimeUtc { get; set; }
    public DateTime EndTimeUtc { get; set; }
    public int SharedAccessId { get; set; }
}

internal sealed class AccessLog
{
    public Guid Guid { get; set; }
    public Guid AccessGuid { get; set; }
    public int? SharedAccessId { get; set; }
    public int? SharedAccessUserId { get; set; }
    public string Username { get; set; }
    public string DeviceName { get; set; }
    public ShareDeviceType DeviceType { get; set; }
    public string RequestingNumber { get; set; }
    public DateTime TimeStampUtc { get; set; }
    public AccessType AccessType { get; set; }
    public int TriggerId { get; set; }
    public string TriggerName { get; set; }
    public AccessLogResult AccessLogResult { get; set; }
}

// The app's enums, by value.
internal enum GsmActionType { NotApplicable, Action, Status, LatchingAction, GateStatus, DoorStatus }

internal enum ShareDeviceType { None, Ultra, Smart }

internal enum AccessType { None, TriggerCount, Repeating, TimeBased, PermanentRestricted }

internal enum AccessLogResult
{
    Invalid, TriggersDepleted, Success, TimeBasedExpired, RepeatingTimeBarred, ManuallyRevoked, Failed, DeviceTimeBarred, DeviceOffline
}

internal enum ActionResponse
{
    Failed, Success, AccessRevoked, InvalidImei, AccessExpired, CommunicationFailed, RefreshRequired, AccessRevokedByAdministrator
}

internal enum ActivationResponse
{
    ACTIVATION_OK = 1, ACTIVATION_SESSION_KEY_MISMATCH, ACTIVATION_UNKNOWN, ACTIVATION_TIMEOUT, ACTIVATION_FAILED,
    ACTIVATION_USER_NOT_AUTHENTICATED, ACTIVATION_CONFIGURATION_MISMATCH, ACTIVATION_TIME_BARRED, ACTIVATION_CANCELLATION_REQUESTED,
    ACTIVATION_DEVICE_OFFLINE, ACTIVATION_NO_INTERNET, ACTIVATION_IN_PROGRESS, ACCCESS_SHARE_EXPIRED, ACTIVATION_TRIGGER_NOT_EXISTENT,
    ACTIVATION_COUNTER_EXCEEDED, ACTIVATION_SPAM_DETECTOR
}
