// Stands in for Shiny.BluetoothLE on the device side: one simulated peripheral (GATT services and
// characteristics from the data file). How it answers writes is pluggable through Responder (default none).
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Shiny.BluetoothLE;

/// <summary>A simulated device's firmware: it sees each write and answers with peripheral.Notify.</summary>
public interface IPeripheralResponder
{
    void OnWrite(SimulatedPeripheral peripheral, BleCharacteristicInfo characteristic, byte[] data);
}

public class SimulatedPeripheral(string uuid, string? name, int rssi, AdvertisementData advertisement, IEnumerable<BleCharacteristicInfo> characteristics) : IPeripheral
{
    readonly Dictionary<string, byte[]> values = characteristics.ToDictionary(Key, _ => Array.Empty<byte>());
    readonly Subject<(string Key, byte[] Data)> notifications = new();
    Task responding = Task.CompletedTask;

    public string Uuid { get; } = uuid;
    public string? Name { get; } = name;
    public int Rssi { get; set; } = rssi;
    /// <summary>What the next scans see; a responder may change it (for example the manufacturer data).</summary>
    public AdvertisementData Advertisement { get; set; } = advertisement;
    public bool IsConnected { get; private set; }
    public IPeripheralResponder? Responder { get; set; }

    public Task ConnectAsync(CancellationToken cancelToken = default)
    {
        cancelToken.ThrowIfCancellationRequested();
        if (!Advertisement.IsConnectable)
            throw new TimeoutException($"Peripheral {Uuid} did not answer the connection");
        IsConnected = true;
        return Task.CompletedTask;
    }

    public void CancelConnection() => IsConnected = false;

    public IObservable<BleCharacteristicResult> NotifyCharacteristic(BleCharacteristicInfo characteristic) => Observable.Defer(() =>
    {
        var key = Find(characteristic);
        return notifications.Where(n => n.Key == key).Select(n => new BleCharacteristicResult(characteristic, n.Data));
    });

    public IObservable<BleCharacteristicResult> ReadCharacteristic(BleCharacteristicInfo characteristic) => Observable.Defer(() =>
    {
        var key = Find(characteristic);
        lock (values) return Observable.Return(new BleCharacteristicResult(characteristic, values[key]));
    });

    /// <summary>Stores the value and hands it to the responder after the write completes, one write at a time.</summary>
    public IObservable<BleCharacteristicResult> WriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data, bool withResponse = true) => Observable.Defer(() =>
    {
        var key = Find(characteristic);
        lock (values)
        {
            values[key] = data;
            if (Responder is { } responder)
                responding = responding.ContinueWith(_ => Respond(responder, characteristic, data), TaskScheduler.Default);
        }
        return Observable.Return(new BleCharacteristicResult(characteristic, data));
    });

    /// <summary>Sets the characteristic's value and, while connected, notifies its subscribers.</summary>
    public void Notify(BleCharacteristicInfo characteristic, byte[] data)
    {
        var key = Key(characteristic);
        lock (values)
        {
            if (!values.ContainsKey(key)) throw new ArgumentException($"No characteristic {characteristic.Uuid} in service {characteristic.ServiceUuid}");
            values[key] = data;
        }
        if (IsConnected) notifications.OnNext((key, data));
    }

    void Respond(IPeripheralResponder responder, BleCharacteristicInfo characteristic, byte[] data)
    {
        try
        {
            responder.OnWrite(this, characteristic, data);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"Simulated peripheral {Uuid} responder failed: {ex}");
        }
    }

    string Find(BleCharacteristicInfo characteristic)
    {
        ArgumentNullException.ThrowIfNull(characteristic);
        if (!IsConnected) throw new InvalidOperationException($"Peripheral {Uuid} is not connected");
        var key = Key(characteristic);
        lock (values)
            return values.ContainsKey(key) ? key : throw new InvalidOperationException($"No characteristic {characteristic.Uuid} in service {characteristic.ServiceUuid}");
    }

    static string Key(BleCharacteristicInfo characteristic) => $"{characteristic.ServiceUuid}/{characteristic.Uuid}".ToLowerInvariant();
}
