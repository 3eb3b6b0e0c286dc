/*
 * Server regions with readable Description names; None is 0 and so the default.
 */
using System.ComponentModel;

namespace LorviVio.Enums;

public enum ServerSelectionEnum
{
    [Description("None")]
    None,
    
    [Description("South Africa")]
    Sa,
    
    [Description("Australia/New Zealand")]
    Au
}
