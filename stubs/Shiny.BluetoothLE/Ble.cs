// Stands in for Shiny.BluetoothLE: the scan, advertisement, peripheral and characteristic types the app uses.
namespace Shiny.BluetoothLE;

/// <summary>Scans only for peripherals advertising one of these service UUIDs (all when empty).</summary>
public record ScanConfig(params string[] ServiceUuids);

public record ManufacturerData(ushort CompanyId, byte[] Data);

public record AdvertisementData(string? LocalName, string[] ServiceUuids, ManufacturerData? ManufacturerData, bool IsConnectable);

public record ScanResult(IPeripheral Peripheral, int Rssi, AdvertisementData AdvertisementData);

public record BleCharacteristicInfo(string ServiceUuid, string Uuid);

public record BleCharacteristicResult(BleCharacteristicInfo Characteristic, byte[]? Data);

public interface IBleManager
{
    bool IsScanning { get; }
    IObservable<ScanResult> Scan(ScanConfig? config = null);
}

public interface IPeripheral
{
    string Uuid { get; }
    string? Name { get; }
    Task ConnectAsync(CancellationToken cancelToken = default);
    void CancelConnection();
    IObservable<BleCharacteristicResult> NotifyCharacteristic(BleCharacteristicInfo characteristic);
    IObservable<BleCharacteristicResult> ReadCharacteristic(BleCharacteristicInfo characteristic);
    IObservable<BleCharacteristicResult> WriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data, bool withResponse = true);
}
