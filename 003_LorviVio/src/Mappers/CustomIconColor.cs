/*
 * Icon colour choices; Invalid is first, so it is the default value.
 */
namespace LorviVio.Mappers;

public enum CustomIconColor
{
    Invalid,
    Green,
    Pink,
    Orange,
    Teal,
    Purple,
    Blue
}
