/*
 * Maps a slider trigger id to the file name of its default icon; some file names are shared with
 * the SDO mapper, e.g. blue_holiday_lock.png and blue_arm.png.
 */
using LorviVio.Enums.Activations;

namespace LorviVio.Mappers;

/// <summary>
/// Default icons of Dx (slider) actions, in the names ColorIconMapper recolours.
/// </summary>
public static class SliderActivationIconMapper
{
    /// <summary>
    /// The int is cast to the enum without a range check, so any id that is no member falls to the
    /// generic blue_trg.png; Custom1 to Custom3 each have their own file, and the three cancel
    /// actions are told apart by three different icons.
    /// </summary>
    public static string ToIcon(int triggerId) => (SliderActivationsEnum)triggerId switch
    {
        SliderActivationsEnum.AUX => "blue_aux.png",
        SliderActivationsEnum.HOLIDAY_LOCK_ON_OFF => "blue_holiday_lock.png",
        SliderActivationsEnum.KEEP_OPEN_ON_OFF => "blue_keep_open.png",
        SliderActivationsEnum.COURTESY_LIGHT_TOGGLE => "blue_light_switch.png",
        SliderActivationsEnum.COURTESY_LIGHT_TIMER => "blue_light_timer.png",
        SliderActivationsEnum.ARM_THEFT_ALARM => "blue_arm.png",
        SliderActivationsEnum.DISARM_THEFT_ALARM => "blue_disarm.png",
        SliderActivationsEnum.CLEAR_ALARMS => "blue_clear.png",
        SliderActivationsEnum.CANCEL_AUTO_CLOSE => "blue_cancel_auto_close.png",
        SliderActivationsEnum.CANCEL_PIRAC => "blue_cancel_pirac.png",
        SliderActivationsEnum.CANCEL_AUTO_CLOSE_AND_PIRAC => "blue_cancel_auto_close_pirac.png",
        SliderActivationsEnum.PED => "blue_ped.png",
        SliderActivationsEnum.Custom1 => "blue_custom1.png",
        SliderActivationsEnum.Custom2 => "blue_custom2.png",
        SliderActivationsEnum.Custom3 => "blue_custom3.png",
        _ => "blue_trg.png"
    };
}
