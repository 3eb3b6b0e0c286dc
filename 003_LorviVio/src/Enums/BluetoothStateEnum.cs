/*
 * Bluetooth adapter states; Unknown is the zero value and so the default.
 */
namespace LorviVio.Enums;

public enum BluetoothStateEnum {
    Unknown,
    Resetting,
    Unsupported,
    Unauthorized,
    PoweredOff,
    PoweredOn
}
