namespace LorviVio.Models;

/// <summary>
/// The status a GSM device reports: its SIM number, signal (0 to 5), supply voltage, antenna,
/// firmware and online state.
/// </summary>
public class DeviceStatus
{
    public int DeviceId { get; set; }
    public string Number { get; set; }
    public int Signal { get; set; }
    public string Voltage { get; set; }
    public int Antenna { get; set; }
    public string Firmware { get; set; }
    public string OnlineStatus { get; set; }
}
