using LorviVio.Firmware.Enums;

namespace LorviVio.Models;

/// <summary>
/// An advert a Smart device sent, with the device it came from.
/// </summary>
public class RemoteAdvertisingPacket : EventArgs
{
    public Guid OperatorUuid { get; set; }
    public RemoteAdvertisingPayload Packet { get; set; }
}

/// <summary>
/// The fields of an advert: product code, gate or door state and the two notification bit sets.
/// </summary>
public class RemoteAdvertisingPayload
{
    public InfraVersionProductCodeEnum productCode;
    public byte operatorStatus;
    public int notificationFlags1;
    public int notificationFlags2;
}
