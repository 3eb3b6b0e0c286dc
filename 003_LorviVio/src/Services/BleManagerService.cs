/*
 * Manages Bluetooth LE scanning and one peripheral connection over two channels: a serial service
 * with separate write and notify characteristics, and a remote trigger characteristic. Scanning
 * filters on the serial service, collects results into one-second batches, raises each batch and
 * adds new peripherals to a list that the connect methods search by UUID. Connecting as user or as
 * remote reuses the current peripheral when its UUID matches, then routes server-to-client
 * notifications to one of two events. WriteRemoteServiceAsync pairs each remote write with the
 * next distinct notification through a completion source, or returns an empty array on timeout,
 * error or cancellation.
 */
using Prism.Events;
using Shiny.BluetoothLE;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using LorviVio.Interfaces;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Utilities;
using LorviVio.Models;
using LorviVio.Infrastructure;
using LorviVio.Enums;
using System.Threading;
using Plugin.Fingerprint.Abstractions;
using static LorviVio.Interfaces.IBleManagerService;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace LorviVio.Services;

public class BleManagerService : IBleManagerService
{
    public event EventHandler<byte[]>? ServerToClientPacketReceived;
    public event EventHandler<byte[]>? RemotePacketReceived;
    public event EventHandler? BleConnectionError;
    public event EventHandler<List<ScanResult>>? AdvertisementDiscovered;

    public readonly Guid RemoteServiceGuid = new("f3641400-00b0-4240-ba50-05ca45bf8abc");
    public readonly Guid RemoteServiceTriggerGuid = new("f3641401-00b0-4240-ba50-05ca45bf8abc");
    private readonly Guid SerialCommunicationServiceGuid = new("57b53956-da15-4005-8a1f-fcacde09af51");

    private readonly Guid ServerToClientCharacGuid = new("57b5db3b-da15-4005-8a1f-fcacde09af51");
    private readonly Guid ClientToServerCharacGuid = new("57b5f92c-da15-4005-8a1f-fcacde09af51");

    /// <summary>
    /// Filled only by the scan subscription, which skips peripherals already in the list; entries
    /// are removed only on iOS disconnect.
    /// </summary>
    private List<IPeripheral> _peripherals = new List<IPeripheral>();

    private bool _cancellationRequested = false;

    private IDisposable? _serialServiceNotificationHandler;

    private Guid? _connectedDeviceGuid;

    /// <summary>
    /// Replaced on each remote write and completed by whichever comes first, the timeout callback
    /// or a new notification; both use TrySetResult, so the later one has no effect.
    /// </summary>
    private TaskCompletionSource<byte[]> _writeRemoteServiceCompletionSource;
    private readonly IEventAggregator _eventAggregator;
    private readonly ILoggerService _loggerService;
    /// <summary>
    /// The 1000 ms interval is only the starting value, because WriteRemoteServiceAsync sets the
    /// interval again before each write.
    /// </summary>
    private TimerWithCancellation _bleRemotesTimeout;
    private IBleManager _bleManager;
    private int _connectionTimeoutMs;
    private static IDisposable? _scanDisposable;

    private IPeripheral? _connectedPeripheral;
    private IDisposable? _notifyDisposable;
    private BleCharacteristicInfo? _clientToServerCharacteristicInfo;
    private BleCharacteristicInfo? _serverToClientCharacteristicInfo;
    private BleCharacteristicInfo _remoteCharacteristicInfo;
    private int _userConnectedRetry;
    private CancellationTokenSource? _connectCancellationToken;

    /// <summary>
    /// Static, so it is shared across instances. Each remote write clears it, so only a repeat of
    /// a notification since that write is dropped.
    /// </summary>
    static byte[] _previousPacket; 

    public BleManagerService(IEventAggregator eventAggregator, IDatabaseService database, ILoggerService loggerService, IBleManager bleManager)
    {
        ConsoleLogger.Log($"BleManagerService constructor");
        _bleManager = bleManager;
        _clientToServerCharacteristicInfo = new(SerialCommunicationServiceGuid.ToString(), ClientToServerCharacGuid.ToString());
        _serverToClientCharacteristicInfo = new(SerialCommunicationServiceGuid.ToString(), ServerToClientCharacGuid.ToString());
        _remoteCharacteristicInfo = new(RemoteServiceGuid.ToString(), RemoteServiceTriggerGuid.ToString());
        _eventAggregator = eventAggregator;
        _loggerService = loggerService;
        // Loaded in the background, so _connectionTimeoutMs stays 0 until the settings are read,
        // and a SettingsChangedEvent may arrive before or after that; for example,
        // ConnectionTimeoutS 10 gives 10000.
        _ = Task.Run(async () =>
        {
            SettingsModel settings = await database.GetSettingsAsync().ConfigureAwait(false);
            _connectionTimeoutMs = settings.ConnectionTimeoutS * 1000;
        });
        _eventAggregator.GetEvent<SettingsChangedEvent>().Subscribe(SettingsChangedEventHandler);
        _eventAggregator.GetEvent<CancelActionRequestEvent>().Subscribe(CancelActionRequestEventHandler);
        _eventAggregator.GetEvent<IosBluetoothEnabledEvent>().Subscribe(IosBluetoothEnabledEventHandler);
        _bleRemotesTimeout = new TimerWithCancellation(TimeSpan.FromMilliseconds(1000), TimeoutCallback, false);
    }

    private void IosBluetoothEnabledEventHandler()
    {
        StartScanning();
    }

    private void CancelActionRequestEventHandler()
    {
        // Set until the next remote connection (the next action): the next remote write
        // disconnects and returns an empty array.
        _cancellationRequested = true;
        _loggerService.LogEvent("CancelActionRequestEventHandler", "");
        // Also written to Preferences, so the request is stored beyond this instance's field.
        Preferences.Set("CancellationRequestedKey", true);
        _connectCancellationToken?.Cancel();
    }

    private void SettingsChangedEventHandler(SettingsModel newSettings)
    {
        _connectionTimeoutMs = newSettings.ConnectionTimeoutS * 1000;
    }

    public void StartScanning()
    {
        try
        {
            // No new scan while a device GUID is recorded, and none while the manager already
            // reports scanning.
            if (_connectedDeviceGuid != null) return;

            if (!_bleManager.IsScanning)
            {
                ConsoleLogger.Log($"Starting scanner");
                // The subscription is held in a static field, so StopScanning disposes the last
                // scan started by any instance. Batches with no results are filtered out before
                // the event is raised.
                _scanDisposable = _bleManager.Scan(
                        new ScanConfig(new[] { this.SerialCommunicationServiceGuid.ToString() }))
                        .Buffer(TimeSpan.FromSeconds(1))
                        .Where(x => x is not null && x.Any())
                        .Subscribe(scanResults =>
                        {
                            AdvertisementDiscovered?.Invoke(this, scanResults.ToList());

                            foreach (ScanResult result in scanResults)
                            {
                                if (!_peripherals.Contains(result.Peripheral)) _peripherals.Add(result.Peripheral);
                            }
                        });
            }
        }
        catch(Exception e)
        {
            _eventAggregator.GetEvent<BleScanningExceptionEvent>().Publish();
        }
    }

    public void StopScanning()
    {
        _scanDisposable?.Dispose();
        ConsoleLogger.Log($"StopScanning");
    }

    public void CancelWidgetAction()
    {
        CancelActionRequestEventHandler();
    }

    public async Task<BleManagerConnectionResultType> ConnectToOperatorAsUserAsync(Guid operatorGuid)
    {
        // The reuse check compares UUID strings exactly, while the list lookup below ignores case,
        // so a case difference leads to a lookup and a new ConnectAsync.
        if (_connectedPeripheral == null || _connectedPeripheral.Uuid != operatorGuid.ToString())
        {
            // SingleOrDefault throws when more than one list entry matches; this lookup sits
            // outside the try, so such an exception reaches the caller.
            IPeripheral? peripheral = _peripherals.SingleOrDefault(x => x.Uuid.ToLower() == operatorGuid.ToString().ToLower());
            if (peripheral is null) return BleManagerConnectionResultType.DeviceNotFound;
            try
            {
                // If the connect fails, DeviceNotFound is returned and any earlier
                // _connectedPeripheral is left as it was.
                await peripheral.ConnectAsync();
                _connectedPeripheral = peripheral;
            }
            catch(Exception e)
            {
                _loggerService.LogException("ConnectToOperatorAsUserAsync", e);
                return BleManagerConnectionResultType.DeviceNotFound;
            }
        }

        // Each successful call disposes the previous notification subscription before adding a
        // new one.
        _notifyDisposable?.Dispose();
        _notifyDisposable = _connectedPeripheral.NotifyCharacteristic(_serverToClientCharacteristicInfo).Subscribe(result => RaiseServerToClientPacketReceived(result.Data));
        return BleManagerConnectionResultType.Success;
    }

    public async Task<BleManagerConnectionResultType> ConnectToOperatorAsRemoteAsync(Guid operatorGuid)
    {
        // Each remote connection clears a pending cancellation, so only a cancel received after
        // this point affects the following writes.
        _cancellationRequested = false;
        if (_connectedPeripheral == null || _connectedPeripheral.Uuid != operatorGuid.ToString())
        {
            // As in the user path, this match ignores case.
            IPeripheral? peripheral = _peripherals.SingleOrDefault(x => x.Uuid.Equals(operatorGuid.ToString(), StringComparison.OrdinalIgnoreCase));
            if (peripheral is null) return BleManagerConnectionResultType.DeviceNotFound;
            try
            {
                await peripheral.ConnectAsync();
                // The read result is not used, but a failing read also ends in DeviceNotFound and
                // leaves the peripheral unassigned.
                BleCharacteristicResult result = await peripheral.ReadCharacteristic(_remoteCharacteristicInfo).GetAwaiter();
                _connectedPeripheral = peripheral;
            }
            catch(Exception e)
            {
                _loggerService.LogException("ConnectToOperatorAsRemoteAsync", e);
                return BleManagerConnectionResultType.DeviceNotFound;
            }
        }

        _notifyDisposable?.Dispose();
        // Same characteristic as the user path but a different handler, so notifications go to
        // RemotePacketReceived or ServerToClientPacketReceived depending on the last connect call.
        _notifyDisposable = _connectedPeripheral.NotifyCharacteristic(_serverToClientCharacteristicInfo).Subscribe(result => RaiseRemotePacketReceived(result.Data));
        return BleManagerConnectionResultType.Success;
    }

    public void Disconnect()
    {
        // Does nothing when there is no connection, so calling it twice is harmless.
        if (_connectedPeripheral == null) return;

        _notifyDisposable?.Dispose();
        _connectedPeripheral?.CancelConnection();
        // On iOS the peripheral is dropped from the list, so reconnecting to it returns
        // DeviceNotFound until a scan adds it again.
        if (PlatformHardware.IsIos() && _connectedPeripheral is not null) _peripherals.Remove(_connectedPeripheral);
        _connectedPeripheral = null;
    }

    public async Task<bool> WriteSerialServiceAsync(byte[] data)
    {
        try
        {
            // With no connected peripheral nothing is written and true is still returned; write
            // failures are logged and rethrown.
            if (_connectedPeripheral != null)
            {
                await _connectedPeripheral.WriteCharacteristic(_clientToServerCharacteristicInfo, data).GetAwaiter();
            }
        }
        catch(Exception e)
        {
            _loggerService.LogException("WriteSerialServiceAsync", e);
            throw;
        }

        return true;
    }

    private void TimeoutCallback()
    {
        // Completes the pending remote write with an empty array; if a reply already completed it,
        // this has no effect.
        _writeRemoteServiceCompletionSource.TrySetResult(Array.Empty<byte>());
    }

    public async Task<byte[]> WriteRemoteServiceAsync(byte[] data, int timeoutMs = 1000)
    {
        try
        {
            // Stops any countdown left from a previous write before the new interval is applied.
            _bleRemotesTimeout.Stop();
            _bleRemotesTimeout.SetTimerInterval(TimeSpan.FromMilliseconds(timeoutMs));

            if (_cancellationRequested)
            {
                Disconnect();
                return Array.Empty<byte>();
            }

            // Created before writing so a reply arriving during the write is not lost. The reply to
            // this write may repeat the previous one's bytes.
            _previousPacket = null;
            _writeRemoteServiceCompletionSource = new TaskCompletionSource<byte[]>();
            if (_connectedPeripheral != null)
            {
                await _connectedPeripheral.WriteCharacteristic(_remoteCharacteristicInfo, data).GetAwaiter();
            }
            // The timer starts only after the write finishes, so timeoutMs covers the wait for a
            // reply, not the write itself. With the default 1000, the call returns an empty array
            // if no new distinct notification arrives within about a second. With no connected
            // peripheral the timer still runs, so the call waits for a timeout or a notification.
            _bleRemotesTimeout.Start();
            await _writeRemoteServiceCompletionSource.Task;
            // The task has already completed here, so reading Result does not block.
            return _writeRemoteServiceCompletionSource.Task.Result;
        }
        catch(Exception e)
        {
            // Errors are logged, the timer is stopped, and an empty array is returned, so callers
            // see the same value for an error as for a timeout or a cancellation.
            _loggerService.LogException("WriteRemoteServiceAsync", e);
            _bleRemotesTimeout.Stop();
            return Array.Empty<byte>();
        }
    }

    private void RaiseServerToClientPacketReceived(byte[] bytes)
    {
        ServerToClientPacketReceived?.Invoke(this, bytes);
    }

    private void RaiseRemotePacketReceived(byte[] bytes)
    {
        // Notifications repeating the last one since the write are ignored entirely: no timer stop,
        // no completion, no event.
        if (_previousPacket != null && _previousPacket.SequenceEqual(bytes))
        {
            ConsoleLogger.Log($"_previousPacket == bytes");
            return;
        }
        // If the timeout already completed the source, TrySetResult is ignored, but the event is
        // still raised and the packet remembered.
        _bleRemotesTimeout.Stop();
        _writeRemoteServiceCompletionSource.TrySetResult(bytes);
        RemotePacketReceived?.Invoke(this, bytes);
        // A copy is kept so that changes to the caller's array do not affect the next comparison;
        // for example, receiving [1,2] twice after a write drops the second, while [1,3] passes.
        _previousPacket = new byte[bytes.Length];
        Array.Copy(bytes, _previousPacket, bytes.Length);
    }
}
