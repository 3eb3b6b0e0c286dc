using System.Buffers.Binary;
using DranoNoRemote.FirmwareModels;
using DranoNoRemote.Utilities;
using LorviVio.Enums;
using LorviVio.Firmware.Enums;
using LorviVio.Firmware.Structures;
using LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Interfaces;
using LorviVio.Models;
using Prism.Ioc;
using Shiny.BluetoothLE;

namespace LorviVio.Infrastructure;

/// <summary>
/// The link to the Smart operators, over the app's BLE manager (IBleManagerService):
/// <list type="bullet">
/// <item>Scanning: every advert raises OperatorDiscovered the first time an operator is seen and
/// OperatorAdvertised after that. The peripheral's uuid is the operator's Guid; an operator that
/// advertises as not connectable has another phone connected. The manufacturer data, when present, is
/// 20 little-endian bytes: advert type (BLERemoteAdvertTypes), product code, Dx type, operator status,
/// serial number 1 and 2 (int32 each) and notification flags 1 and 2 (int32 each); it fills in the
/// operator and is raised as RemoteAdvertisingPacket.</item>
/// <item>User session (serial service): every request is a frame of the address (command or logical
/// address, uint32), a length (uint32) and a payload, and the operator answers with a frame of the same
/// address. Authentication sends AuthMobilePhoneUser with the phone number's digits packed as
/// AuthenticationRequestStruct and is answered by one InfraGlobalBooleanEnum byte (True: the number is
/// a user of the operator). A RAM object or file read sends its logical address with the number of bytes
/// wanted and no payload, and is answered by the bytes.</item>
/// <item>BLE remote (remote service): activation packets are written as they are and the reply is
/// returned.</item>
/// </list>
/// </summary>
public class TransferProtocol
{
    /// <summary>
    /// How long the operator has to answer a request.
    /// </summary>
    private const int ReplyTimeoutMs = 5000;
    /// <summary>
    /// The authentication request goes out this long after the link is up, once the caller of
    /// ConnectAndAuthenticateAsUser waits for ConnectAndAuthenticateEvent.
    /// </summary>
    private const int LinkSettleMs = 100;
    private const int AdvertLength = 20;
    /// <summary>
    /// IBleManagerService hands on the adverts of each second together.
    /// </summary>
    private const int AdvertBatchMs = 1000;

    public event EventHandler<CommandExecutedEventArgs> CommandExecuted;
    public event EventHandler<ConnectionEventArgs> ConnectAndAuthenticateEvent;
    public event EventHandler DevicesCleared;
    public event EventHandler LogsPacketReceived;
    public event EventHandler<OperatorModel> OperatorAdvertised;
    public event EventHandler<OperatorModel> OperatorDisconnected;
    public event EventHandler<OperatorModel> OperatorDiscovered;
    public event EventHandler<double> ProgressUpdate;
    public event EventHandler<FileReadCompletedEventArgs> ReadFileCompleted;
    public event EventHandler<RamFileReadCompletedEventArgs> ReadRamObjectCompleted;
    public event EventHandler<UrcEventArgs> UrcReceived;
    public event EventHandler ScanTimeOut;
    public event EventHandler<TransactionFailedEventArgs> TransactionFailed;
    public event EventHandler<RemoteAdvertisingPacket> RemoteAdvertisingPacket;

    private readonly HashSet<Guid> _discoveredOperators = new();
    private IBleManagerService _bleManagerService;
    private uint _pendingAddress;
    private TaskCompletionSource<byte[]> _pendingReply;

    /// <summary>
    /// Taken from the container on first use, so the protocol can be created before the container is
    /// built.
    /// </summary>
    private IBleManagerService BleManagerService
    {
        get
        {
            if (_bleManagerService != null) return _bleManagerService;
            _bleManagerService = ContainerLocator.Container.Resolve<IBleManagerService>();
            _bleManagerService.AdvertisementDiscovered += BleManagerService_AdvertisementDiscovered;
            _bleManagerService.ServerToClientPacketReceived += BleManagerService_ServerToClientPacketReceived;
            return _bleManagerService;
        }
    }

    public TRANSFER_PROTOCOL_RESULT StartScanningForOperators()
    {
        try
        {
            BleManagerService.StartScanning();
            return TRANSFER_PROTOCOL_RESULT.OK;
        }
        catch (Exception)
        {
            return TRANSFER_PROTOCOL_RESULT.FAILED;
        }
    }

    public TRANSFER_PROTOCOL_RESULT StopScanningForOperators()
    {
        try
        {
            BleManagerService.StopScanning();
            return TRANSFER_PROTOCOL_RESULT.OK;
        }
        catch (Exception)
        {
            return TRANSFER_PROTOCOL_RESULT.FAILED;
        }
    }

    /// <summary>
    /// Connects to the operator's serial service. The authentication's outcome follows as
    /// ConnectAndAuthenticateEvent.
    /// </summary>
    public async Task<CONNECT_RESULT> ConnectAndAuthenticateAsUser(string phoneNumber, OperatorModel operatorModel)
    {
        try
        {
            if (await BleManagerService.ConnectToOperatorAsUserAsync(operatorModel.Uuid) != BleManagerConnectionResultType.Success)
                return CONNECT_RESULT.FAILED_TO_INITIALISE_CONNECTION;
        }
        catch (Exception)
        {
            return CONNECT_RESULT.FAILED_TO_INITIALISE_CONNECTION;
        }

        _ = AuthenticateAsUser(phoneNumber);
        return CONNECT_RESULT.CONNECTION_INITIALISED;
    }

    private async Task AuthenticateAsUser(string phoneNumber)
    {
        await Task.Delay(LinkSettleMs);
        var phoneNumberStorage = new AppPhoneNumberStorageFw { PhoneNumber = new string(phoneNumber.Where(char.IsDigit).ToArray()) };
        var request = new AuthenticationRequestStruct
        {
            Lower = (uint)phoneNumberStorage.Lower, Mid = (uint)phoneNumberStorage.Mid, Upper = (uint)phoneNumberStorage.Upper
        };
        var reply = await Request((uint)CommandAddressesEnum.AuthMobilePhoneUser, ObjectToByteArrayConverter.ObjectToByteArray(request));

        var connectionEvent = reply == null
            ? CONNECTION_EVENT.CONNECT_NO_RESPONSE_FROM_D5
            : reply.Length > 0 && reply[0] == (byte)InfraGlobalBooleanEnum.True
                ? CONNECTION_EVENT.CONNECT_PASS
                : CONNECTION_EVENT.CONNECT_NUMBER_NOT_IN_D5;
        ConnectAndAuthenticateEvent?.Invoke(this, new ConnectionEventArgs { ConnectionEvent = connectionEvent });
    }

    public async Task<CONNECTION_EVENT> ConnectBleRemote(OperatorModel operatorModel)
    {
        try
        {
            return await BleManagerService.ConnectToOperatorAsRemoteAsync(operatorModel.Uuid) == BleManagerConnectionResultType.Success
                ? CONNECTION_EVENT.CONNECT_PASS_BLE_REMOTE
                : CONNECTION_EVENT.CONNECT_FAIL;
        }
        catch (Exception)
        {
            return CONNECTION_EVENT.CONNECT_FAIL_BLE_STACK_ERROR;
        }
    }

    public Task DisconnectD5Async()
    {
        BleManagerService.Disconnect();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Answered by ReadRamObjectCompleted, or TransactionFailed when the operator does not answer.
    /// </summary>
    public void RequestRamObject(LogicalAddressesEnum logicalAddress, int objectSize) =>
        _ = Read(logicalAddress, objectSize, data => ReadRamObjectCompleted?.Invoke(this,
            new RamFileReadCompletedEventArgs { RamFileLogicalAddressEnum = logicalAddress, data = data }));

    /// <summary>
    /// Answered by ReadFileCompleted, or TransactionFailed when the operator does not answer.
    /// </summary>
    public void RequestFile(LogicalAddressesEnum logicalAddress, int fileSize) =>
        _ = Read(logicalAddress, fileSize, data => ReadFileCompleted?.Invoke(this, new FileReadCompletedEventArgs { data = data }));

    /// <summary>
    /// Writes the packet to the remote service and returns the reply, empty when none came within timeoutMs.
    /// </summary>
    public Task<byte[]> SendActivationPacket(OperatorModel operatorModel, byte[] packet, int timeoutMs) =>
        BleManagerService.WriteRemoteServiceAsync(packet, timeoutMs);

    private async Task Read(LogicalAddressesEnum logicalAddress, int size, Action<byte[]> completed)
    {
        byte[] data = null;
        try
        {
            data = await Request((uint)logicalAddress, Array.Empty<byte>(), size);
        }
        catch (Exception)
        {
        }

        if (data == null)
            TransactionFailed?.Invoke(this, new TransactionFailedEventArgs());
        else
            completed(data);
    }

    /// <summary>
    /// Sends one request frame and returns the payload of the answer, or null without one. The length
    /// is the payload's unless given.
    /// </summary>
    private async Task<byte[]> Request(uint address, byte[] payload, int? length = null)
    {
        var reply = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
        _pendingAddress = address;
        _pendingReply = reply;

        var frame = new byte[8 + payload.Length];
        BinaryPrimitives.WriteUInt32LittleEndian(frame, address);
        BinaryPrimitives.WriteUInt32LittleEndian(frame.AsSpan(4), (uint)(length ?? payload.Length));
        payload.CopyTo(frame, 8);
        await BleManagerService.WriteSerialServiceAsync(frame);

        return await Task.WhenAny(reply.Task, Task.Delay(ReplyTimeoutMs)) == reply.Task ? reply.Task.Result : null;
    }

    private void BleManagerService_ServerToClientPacketReceived(object sender, byte[] frame)
    {
        if (frame == null || frame.Length < 8 || BinaryPrimitives.ReadUInt32LittleEndian(frame) != _pendingAddress)
            return;

        var length = (int)Math.Min(BinaryPrimitives.ReadUInt32LittleEndian(frame.AsSpan(4)), (uint)(frame.Length - 8));
        _pendingReply?.TrySetResult(frame.AsSpan(8, length).ToArray());
    }

    /// <summary>
    /// A batch's adverts are handed on one at a time, spread over a second as they came in, so the app has
    /// taken each in before the next one arrives.
    /// </summary>
    private async void BleManagerService_AdvertisementDiscovered(object sender, List<ScanResult> scanResults)
    {
        foreach (var scanResult in scanResults)
        {
            if (!Guid.TryParse(scanResult.Peripheral.Uuid, out var operatorGuid))
                continue;

            var operatorModel = new OperatorModel
            {
                Uuid = operatorGuid,
                Name = scanResult.AdvertisementData.LocalName ?? scanResult.Peripheral.Name,
                Rssi = scanResult.Rssi,
                Connectable = scanResult.AdvertisementData.IsConnectable
                    ? CONNECT_STATE.APPBLUETOOTH_CONNECT_STATE_OK
                    : CONNECT_STATE.APPBLUETOOTH_CONNECT_STATE_IN_USE
            };
            var payload = ReadAdvert(scanResult.AdvertisementData.ManufacturerData?.Data, operatorModel);

            if (_discoveredOperators.Add(operatorGuid))
                OperatorDiscovered?.Invoke(this, operatorModel);
            else
                OperatorAdvertised?.Invoke(this, operatorModel);

            if (payload != null)
                RemoteAdvertisingPacket?.Invoke(this, new RemoteAdvertisingPacket { OperatorUuid = operatorGuid, Packet = payload });
            await Task.Delay(AdvertBatchMs / scanResults.Count);
        }
    }

    /// <summary>
    /// Fills in the operator from its advert and returns the advert's status part, or null when the
    /// advert carries none.
    /// </summary>
    private static RemoteAdvertisingPayload ReadAdvert(byte[] advert, OperatorModel operatorModel)
    {
        if (advert == null || advert.Length < AdvertLength || advert[0] != (byte)BLERemoteAdvertTypes.Advert)
            return null;

        operatorModel.ProductCode = (InfraVersionProductCodeEnum)advert[1];
        operatorModel.dxType = (SysDxConfigType)advert[2];
        operatorModel.SerialNumber1 = BinaryPrimitives.ReadInt32LittleEndian(advert.AsSpan(4));
        operatorModel.SerialNumber2 = BinaryPrimitives.ReadInt32LittleEndian(advert.AsSpan(8));
        return new RemoteAdvertisingPayload
        {
            productCode = operatorModel.ProductCode,
            operatorStatus = advert[3],
            notificationFlags1 = BinaryPrimitives.ReadInt32LittleEndian(advert.AsSpan(12)),
            notificationFlags2 = BinaryPrimitives.ReadInt32LittleEndian(advert.AsSpan(16))
        };
    }
}
