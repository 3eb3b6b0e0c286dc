using LorviVio.Models;

namespace LorviVio.Mappers;

public static class IoStateIdToColorMapper
{
    /// <summary>
    /// The custom colour the user chose for the state the IO is in (its description is the on-state
    /// name when on), in the high-contrast shade when that mode is on.
    /// </summary>
    public static Color MapWithCustom(ActivationModel activation, bool highContrastMode)
    {
        var customColor = activation.IoStateDescription == activation.OnStateName
            ? activation.OnStateColorCustom
            : activation.OffStateColorCustom;
        return CustomIconColorToColorMapper.Map((CustomIconColor)customColor, highContrastMode);
    }
}
