/*
 * Outcomes of an access-sharing attempt, each tagged with a Description string that differs from
 * its member name and is read through System.ComponentModel.
 */
using System.ComponentModel;

namespace LorviVio.Enums.AccessSharing;

public enum AccessLogResultEnum
{
    /// <summary>
    /// Invalid is 0, so default(AccessLogResultEnum) is Invalid, and its Description is "Unknown".
    /// </summary>
    [Description("Unknown")]
    Invalid,
    
    [Description("AccessSharingTriggersDepleted")]
    TriggersDepleted,
    
    [Description("ActionSent")]
    Success,
    
    [Description("AccessSharingExpired")]
    TimeBasedExpired,
    
    [Description("AccessSharingRepeatingTimeBarred")]
    RepeatingTimeBarred,
    
    [Description("AccessSharingRevoked")]
    ManuallyRevoked,
    
    [Description("ActionFailed")]
    Failed,
    
    [Description("AccessSharingDeviceTimeBarred")]
    DeviceTimeBarred,
    
    [Description("GwebDeviceOffline")]
    DeviceOffline
}
