/*
 * Kinds of access share, numbered None 0 through PermanentRestricted 4 in declaration order; None,
 * being 0, is the default.
 */
using System.ComponentModel;

namespace LorviVio.Enums.AccessSharing;

public enum AccessTypeEnum
{
    [Description("None")]
    None,
    
    [Description("AccessShareTypeTriggerCount")]
    TriggerCount,
    
    [Description("AccessShareTypeRepeating")]
    Repeating,
    
    [Description("AccessShareTypeTimeBased")]
    TimeBased,
    
    [Description("AccessShareTypePermanentRestricted")]
    PermanentRestricted
}
