/*
 * Returns the device's network speed as a NetworkSpeed value.
 */
using LorviVio.Enums;

namespace LorviVio.Interfaces;

public interface IDeviceNetworkInfo
{
    NetworkSpeed GetNetworkSpeed();
}
