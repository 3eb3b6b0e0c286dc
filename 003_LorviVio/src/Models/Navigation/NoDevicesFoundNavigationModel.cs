/*
 * Two flags that tell "no devices found" apart from "device not registered".
 */
namespace LorviVio.Models.Navigation;

internal class NoDevicesFoundNavigationModel
{
    public bool NoDevicesFound { get; set; }
    public bool DeviceNotRegistered { get; set; }
}
