/*
 * Unavailable 0, Slow 1, Fast 2, so a greater value names a faster speed.
 */
namespace LorviVio.Enums;

public enum NetworkSpeed
{
    Unavailable,
    Slow,
    Fast
}
