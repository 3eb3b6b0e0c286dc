/*
 * Activation choices with explicit, non-contiguous values, each tagged with a BitmaskPosition, a
 * Description string and an OrderSequence. The three numberings are independent of each other: AUX
 * has value 70, BitmaskPosition 0 and OrderSequence 10.
 */
using System.ComponentModel;
using LorviVio.Attributes;

namespace LorviVio.Enums.Activations;

public enum SliderActivationsEnum
{
    /// <summary>
    /// No member has value 0, so default(SliderActivationsEnum) names nothing; AUX is declared
    /// first even though its value, 70, is the largest.
    /// </summary>
    [BitmaskPosition(0), Description("AuxOutputDescription"), OrderSequence(10)]
    AUX = 70,
    
    /// <summary>
    /// BitmaskPosition runs 0 to 15, one per member in declaration order, so inserting a member
    /// mid-list means renumbering every later position by hand; OrderSequence covers 1 to 16 once
    /// each.
    /// </summary>
    [BitmaskPosition(1), Description("HolidayLockDescription"), OrderSequence(6)]
    HOLIDAY_LOCK_ON_OFF = 1,
    
    [BitmaskPosition(2), Description("KeepOpenDescription"), OrderSequence(7)]
    KEEP_OPEN_ON_OFF = 4,
    
    [BitmaskPosition(3), Description("CourtesyLightToggleDescription"), OrderSequence(8)]
    COURTESY_LIGHT_TOGGLE = 16,
    
    [BitmaskPosition(4), Description("CourtesyLightTimerDescription"), OrderSequence(9)]
    COURTESY_LIGHT_TIMER = 17,
    
    /// <summary>
    /// ARM_THEFT_ALARM, DISARM_THEFT_ALARM and CLEAR_ALARMS have no counterpart in
    /// SwingActivationsEnum, so the shared members sit at different positions there.
    /// </summary>
    [BitmaskPosition(5), Description("ArmAlarmDescription"), OrderSequence(11)]
    ARM_THEFT_ALARM = 25,
    
    [BitmaskPosition(6), Description("DisarmAlarmDescription"), OrderSequence(12)]
    DISARM_THEFT_ALARM = 26,
    
    [BitmaskPosition(7), Description("ClearAlarmsDescription"), OrderSequence(13)]
    CLEAR_ALARMS = 27,
    
    [BitmaskPosition(8), Description("CancelAutoCloseDescription"), OrderSequence(14)]
    CANCEL_AUTO_CLOSE = 31,
    
    [BitmaskPosition(9), Description("CancelPiracDescription"), OrderSequence(15)]
    CANCEL_PIRAC = 32,
    
    [BitmaskPosition(10), Description("CancelAutoClosePiracDescription"), OrderSequence(16)]
    CANCEL_AUTO_CLOSE_AND_PIRAC = 33,

    [BitmaskPosition(11), Description("OpenCloseDescription"), OrderSequence(1)]
    TRG = 34,

    [BitmaskPosition(12), Description("PedestrianDescription"), OrderSequence(2)]
    PED = 35,

    [BitmaskPosition(13), Description("CustomOneDescription"), OrderSequence(3)]
    Custom1 = 37,
    
    [BitmaskPosition(14), Description("CustomTwoDescription"), OrderSequence(4)]
    Custom2 = 38,
    
    [BitmaskPosition(15), Description("CustomThreeDescription"), OrderSequence(5)]
    Custom3 = 39
}
