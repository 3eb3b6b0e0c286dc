namespace LorviVio.Models;

/// <summary>
/// The answer to a device status request; DeviceStatus names the device even when Success is false.
/// </summary>
public class DeviceStatusUpdate
{
    public bool Success { get; set; }
    public DeviceStatus DeviceStatus { get; set; }
}
