/*
 * Period choices for access logs, from one day to all; PastDay is 0 and so the default.
 */
using System.ComponentModel;

namespace LorviVio.Enums.AccessSharing;

public enum AccessLogsPeriodSelectionEnum
{
    [Description("AccessLogsPeriodPastDay")]
    PastDay,
    
    [Description("AccessLogsPeriodPastTwoDays")]
    PastTwoDays,
    
    [Description("AccessLogsPeriodPastSevenDays")]
    PastSevenDays,
    
    [Description("All")]
    All
}
