/*
 * Byte values EncryptKey 0, Action 1, Ack 2, with Max 255 as the byte ceiling.
 */
namespace LorviVio.Firmware.Enums;

public enum BleRemotePacketTypes : byte
{
    EncryptKey = 0,
    Action = 1,
    Ack = 2,

    Max = 255
}
