/*
 * Progress of adding a smart device; None is the zero value and so the default.
 */
namespace LorviVio.Enums;

public enum AddSmartDeviceStateEnum {
    None,
    Adding,
    Added,
    Failed
}
