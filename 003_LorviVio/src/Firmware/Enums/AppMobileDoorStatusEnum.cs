/*
 * Byte states Open 1 to Lost 7, with End 255; no member is 0.
 */
namespace LorviVio.Firmware.Enums;

public enum AppMobileDoorStatusEnum : byte
{
    Open = 1,
    Opening,
    Closed,
    Closing,
    PartiallyOpen,
    Learn,
    Lost,

    End = 255
}
