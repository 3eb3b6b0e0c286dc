namespace LorviVio.Utilities;

public static class FlagHelper
{
    /// <summary>
    /// Whether any bit of the flag is set in the firmware's flags field.
    /// </summary>
    public static bool IsRaised<TFlag>(int flags, TFlag flag) where TFlag : struct, Enum =>
        (flags & Convert.ToInt32(flag)) != 0;
}
