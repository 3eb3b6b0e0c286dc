/*
 * Bluetooth LE contract: scan, connect to an operator as a user or as a remote, and exchange byte
 * packets. Serial writes return a success bool, while remote writes return bytes within a timeout
 * of 500 ms by default. Incoming packets, connection errors and scan results arrive as events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorviVio.Enums;
using LorviVio.Models;
using Shiny.BluetoothLE;

namespace LorviVio.Interfaces;

public interface IBleManagerService
{
    void StartScanning();
    void StopScanning();
    void CancelWidgetAction();
    Task<BleManagerConnectionResultType> ConnectToOperatorAsUserAsync(Guid operatorGuid);
    Task<BleManagerConnectionResultType> ConnectToOperatorAsRemoteAsync(Guid operatorGuid);
    void Disconnect();
    Task<bool> WriteSerialServiceAsync(byte[] data);
    Task<byte[]> WriteRemoteServiceAsync(byte[] data, int timeoutMs = 500);
    event EventHandler<byte[]> ServerToClientPacketReceived;
    event EventHandler<byte[]> RemotePacketReceived;
    event EventHandler BleConnectionError;
    event EventHandler<List<ScanResult>> AdvertisementDiscovered;
}
