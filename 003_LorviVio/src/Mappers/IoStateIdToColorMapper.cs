using LorviVio.Enums;
using LorviVio.Models;

namespace LorviVio.Mappers;

public static class IoStateIdToColorMapper
{
    /// <summary>
    /// The colour the user chose for the state the IO is in (its description is the on-state name
    /// when on); the state colours have no high-contrast shade.
    /// </summary>
    public static Color MapWithCustom(ActivationModel activation, bool highContrastMode)
    {
        var stateColor = activation.IoStateDescription == activation.OnStateName
            ? activation.OnStateColor
            : activation.OffStateColor;
        return GsmStateColorToColorMapper.Map((GsmStateColorsEnum)stateColor);
    }
}
