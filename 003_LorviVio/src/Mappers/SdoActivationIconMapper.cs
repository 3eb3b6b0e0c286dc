/*
 * Maps an SDO trigger id to the file name of its default icon.
 */
using LorviVio.Enums.Activations;

namespace LorviVio.Mappers;

/// <summary>
/// Default icons of SDO4 (garage door) actions.
/// </summary>
public static class SdoActivationIconMapper
{
    /// <summary>
    /// The int is cast to the enum unchecked, so any id outside the listed members, including an
    /// unknown one, gets blue_trg.png; several of these file names are also used by the slider
    /// mapper.
    /// </summary>
    public static string ToIcon(int triggerId) => (SdoActivationsEnum)triggerId switch
    {
        SdoActivationsEnum.LIGHT_ON => "blue_light.png",
        SdoActivationsEnum.VACATION_MODE => "blue_holiday_lock.png",
        SdoActivationsEnum.KEEP_OPEN => "blue_keep_open.png",
        SdoActivationsEnum.OPEN_ONLY => "blue_open.png",
        SdoActivationsEnum.CLOSE_ONLY => "blue_close.png",
        SdoActivationsEnum.XMR_ARM => "blue_arm.png",
        SdoActivationsEnum.XMR_DISARM => "blue_disarm.png",
        SdoActivationsEnum.XMR_OFF => "blue_clear.png",
        SdoActivationsEnum.AUTOCLOSE_OVERRIDE => "blue_cancel_auto_close.png",
        _ => "blue_trg.png"
    };
}
