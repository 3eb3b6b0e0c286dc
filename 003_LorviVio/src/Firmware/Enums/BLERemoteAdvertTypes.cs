/*
 * Byte values Advert 0, ScanResponse 1, Remote 2, and Max 255, the byte ceiling.
 */
namespace LorviVio.Firmware.Enums;

public enum BLERemoteAdvertTypes : byte
{
    Advert = 0,
    ScanResponse = 1,
    Remote = 2,

    Max = 255
}
