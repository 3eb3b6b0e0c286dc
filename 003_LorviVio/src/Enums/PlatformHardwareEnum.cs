/*
 * Unknown is 0 and the default, then three platform kinds at 1 to 3.
 */
namespace LorviVio.Enums;

public enum PlatformHardwareEnum
{
    Unknown,
    Ios,
    GoogleAndroid,
    HuaweiAndroid
}
