/*
 * Follows the scheme of SliderActivationsEnum without its three alarm members: explicit
 * non-contiguous values, each with a BitmaskPosition, a Description string and an OrderSequence,
 * all numbered independently.
 */
using System.ComponentModel;
using LorviVio.Attributes;

namespace LorviVio.Enums.Activations;

public enum SwingActivationsEnum
{
    /// <summary>
    /// No member is 0, so the default value names nothing; values match SliderActivationsEnum
    /// member for member, e.g. TRG is 34 in both.
    /// </summary>
    [BitmaskPosition(0), Description("AuxOutputDescription"), OrderSequence(10)]
    AUX = 70,
    
    [BitmaskPosition(1), Description("HolidayLockDescription"), OrderSequence(6)]
    HOLIDAY_LOCK_ON_OFF = 1,
    
    [BitmaskPosition(2), Description("KeepOpenDescription"), OrderSequence(7)]
    KEEP_OPEN_ON_OFF = 4,
    
    [BitmaskPosition(3), Description("CourtesyLightToggleDescription"), OrderSequence(8)]
    COURTESY_LIGHT_TOGGLE = 16,
    
    [BitmaskPosition(4), Description("CourtesyLightTimerDescription"), OrderSequence(9)]
    COURTESY_LIGHT_TIMER = 17,
    
    /// <summary>
    /// Positions run 0 to 12 in declaration order, so CANCEL_AUTO_CLOSE is at 5 here but at 8 in
    /// SliderActivationsEnum; converting positions between the two must go by member, not by
    /// number.
    /// </summary>
    [BitmaskPosition(5), Description("CancelAutoCloseDescription"), OrderSequence(11)]
    CANCEL_AUTO_CLOSE = 31,
    
    [BitmaskPosition(6), Description("CancelPiracDescription"), OrderSequence(12)]
    CANCEL_PIRAC = 32,
    
    [BitmaskPosition(7), Description("CancelAutoClosePiracDescription"), OrderSequence(13)]
    CANCEL_AUTO_CLOSE_AND_PIRAC = 33,

    [BitmaskPosition(8), Description("OpenCloseDescription"), OrderSequence(1)]
    TRG = 34,

    [BitmaskPosition(9), Description("PedestrianDescription"), OrderSequence(2)]
    PED = 35,

    [BitmaskPosition(10), Description("CustomOneDescription"), OrderSequence(3)]
    Custom1 = 37,
    
    [BitmaskPosition(11), Description("CustomTwoDescription"), OrderSequence(4)]
    Custom2 = 38,
    
    [BitmaskPosition(12), Description("CustomThreeDescription"), OrderSequence(5)]
    Custom3 = 39
}
