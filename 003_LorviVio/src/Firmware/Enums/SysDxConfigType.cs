/*
 * Byte config kinds Unknown 0 to D20 4, with Max 255 as the byte ceiling.
 */
namespace LorviVio.Firmware.Enums;

public enum SysDxConfigType : byte
{
    Unknown,
    D5,
    D10,
    D10Turbo,
    D20,

    Max = 255
}
