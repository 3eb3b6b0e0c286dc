// Stands in for Shiny.BluetoothLE on the device side: the simulated peripherals around the phone, read from
// a data file (peripherals.json beside the program, or the file that SHINY_BLE_PERIPHERALS / DataFile names).
// An entry's "firmware" makes the peripheral a Smart operator (SimulatedFirmware) that advertises and answers.
using System.Text.Json;

namespace Shiny.BluetoothLE;

public static class SimulatedBle
{
    static readonly object gate = new();
    static string dataFile = Environment.GetEnvironmentVariable("SHINY_BLE_PERIPHERALS") is { Length: > 0 } path
        ? path : Path.Combine(AppContext.BaseDirectory, "peripherals.json");
    static List<SimulatedPeripheral>? peripherals;

    public static TimeSpan AdvertisementInterval { get; } = TimeSpan.FromSeconds(1);

    /// <summary>Setting it reloads the peripherals on next use.</summary>
    public static string DataFile
    {
        get => dataFile;
        set { lock (gate) { dataFile = value; peripherals = null; } }
    }

    public static IReadOnlyList<SimulatedPeripheral> Peripherals
    {
        get { lock (gate) return peripherals ??= Load(dataFile); }
    }

    static List<SimulatedPeripheral> Load(string path)
    {
        var options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };
        var entries = JsonSerializer.Deserialize<List<PeripheralEntry>>(File.ReadAllText(path), options) ?? [];
        return entries.Select(e =>
        {
            var ad = e.Advertisement;
            var advertisement = new AdvertisementData(
                ad?.LocalName ?? e.Name,
                ad?.ServiceUuids ?? [],
                ManufacturerData: null,
                ad?.IsConnectable ?? true);
            var characteristics = (e.Services ?? []).SelectMany(s => (s.Characteristics ?? []).Select(c => new BleCharacteristicInfo(s.Uuid, c.Uuid)));
            var peripheral = new SimulatedPeripheral(e.Uuid, e.Name, e.Rssi, advertisement, characteristics);
            if (e.Firmware is { } f)
            {
                var firmware = new SimulatedFirmware
                {
                    ProductCode = f.ProductCode, DxType = f.DxType, SerialNumber1 = f.SerialNumber1, SerialNumber2 = f.SerialNumber2,
                    ConfigurationVersion = f.ConfigurationVersion, Status = f.Status,
                    NotificationFlags1 = f.NotificationFlags1, NotificationFlags2 = f.NotificationFlags2,
                    Users = f.Users ?? [], ReplyDelay = TimeSpan.FromMilliseconds(f.ReplyDelayMs ?? 0)
                };
                firmware.Advertise(peripheral);
                peripheral.Responder = firmware;
            }
            return peripheral;
        }).ToList();
    }

    record PeripheralEntry(string Uuid, string? Name, int Rssi, AdvertisementEntry? Advertisement, List<ServiceEntry>? Services, FirmwareEntry? Firmware);
    record FirmwareEntry(byte ProductCode, byte DxType, int SerialNumber1, int SerialNumber2, byte ConfigurationVersion, byte Status,
        int NotificationFlags1, int NotificationFlags2, List<FirmwareUser>? Users, int? ReplyDelayMs);
    record AdvertisementEntry(string? LocalName, string[]? ServiceUuids, bool? IsConnectable);
    record ServiceEntry(string Uuid, List<CharacteristicEntry>? Characteristics);
    record CharacteristicEntry(string Uuid);
}
