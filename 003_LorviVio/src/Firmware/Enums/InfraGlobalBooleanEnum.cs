/*
 * False is 0 and True is 255; a byte of 1 matches neither member.
 */
namespace LorviVio.Firmware.Enums;

public enum InfraGlobalBooleanEnum : byte
{
    False,
    True = 255
}
