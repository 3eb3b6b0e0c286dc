/*
 * Outcome of a BLE connection attempt; Unknown is the zero value and default.
 */
namespace LorviVio.Enums;

public enum BleManagerConnectionResultType {
    Unknown,
    Timeout,
    DeviceNotFound,
    Success,
    Failed,
    Cancelled
}
