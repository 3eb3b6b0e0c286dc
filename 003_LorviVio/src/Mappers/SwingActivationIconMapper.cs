namespace LorviVio.Mappers;

public static class SwingActivationIconMapper
{
    /// <summary>
    /// Vx (swing) actions use the command codes of the slider actions, so they get the same icons.
    /// </summary>
    public static string ToIcon(int triggerId) => SliderActivationIconMapper.ToIcon(triggerId);
}
