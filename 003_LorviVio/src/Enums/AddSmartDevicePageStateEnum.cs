/*
 * Page states while adding a smart device, from scanning to added or failed.
 */
namespace LorviVio.Enums;

public enum AddSmartDevicePageStateEnum {
    Scanning,
    AddingDevice,
    DeviceAdded,
    FailedToAddDevice
}
