/*
 * Six states valued 0 to 5, with TotalNumber 6 equal to their count.
 */
namespace LorviVio.Firmware.Enums;

public enum AppGateStatusEnum
{
    Open,
    Closed,
    PartlyOpen,
    PartlyClosed,
    Opening,
    Closing,
    TotalNumber
}
