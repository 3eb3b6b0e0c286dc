/*
 * Activation choices, each with a Description string and an OrderSequence number; the values run 0
 * to 10 in declaration order.
 */
using System.ComponentModel;
using LorviVio.Attributes;

namespace LorviVio.Enums.Activations;

public enum SdoActivationsEnum
{
    [Description("NoneDescription"), OrderSequence(0)]
    NONE = 0,
    
    [Description("OpenCloseDescription"), OrderSequence(1)]
    RUN,
    
    /// <summary>
    /// OrderSequence is independent of the value: LIGHT_ON is 2 yet has OrderSequence 6, and the
    /// OrderSequence numbers cover 0 to 10 once each.
    /// </summary>
    [Description("CourtesyLightToggleDescription"), OrderSequence(6)]
    LIGHT_ON,
    
    [Description("HolidayLockDescription"), OrderSequence(4)]
    VACATION_MODE,
    
    [Description("KeepOpenDescription"), OrderSequence(5)]
    KEEP_OPEN,
    
    [Description("OpenOnlyDescription"), OrderSequence(2)]
    OPEN_ONLY,
    
    [Description("CloseOnlyDescription"), OrderSequence(3)]
    CLOSE_ONLY,
    
    [Description("ArmXMRDescription"), OrderSequence(7)]
    XMR_ARM,
    
    [Description("DisarmXMRDescription"), OrderSequence(8)]
    XMR_DISARM,
    
    [Description("XMROffDescription"), OrderSequence(9)]
    XMR_OFF,
    
    [Description("OverrideAutocloseDescription"), OrderSequence(10)]
    AUTOCLOSE_OVERRIDE
}
