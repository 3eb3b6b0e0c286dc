/*
 * The three demo device choices that can be added.
 */
namespace LorviVio.Enums;

public enum AddSmartDemoDeviceEnum {
    Dx,
    Sdo,
    Vx
}
