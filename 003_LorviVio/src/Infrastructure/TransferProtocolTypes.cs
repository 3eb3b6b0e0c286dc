using LorviVio.Firmware.Enums;

namespace LorviVio.Infrastructure.TransferProtocolTypes;

public enum TRANSFER_PROTOCOL_RESULT
{
    OK,
    FAILED
}

public enum CONNECT_RESULT
{
    CONNECTION_INITIALISED,
    FAILED_TO_INITIALISE_CONNECTION
}

/// <summary>
/// Whether an operator takes a connection: one that advertises as not connectable has another phone
/// connected.
/// </summary>
public enum CONNECT_STATE
{
    APPBLUETOOTH_CONNECT_STATE_OK,
    APPBLUETOOTH_CONNECT_STATE_IN_USE
}

/// <summary>
/// How a connection to an operator ended. CONNECT_SUCCESS is the name UserRemoteService and
/// FileTransferService give to CONNECT_PASS, the event that completes a user connection.
/// </summary>
public enum CONNECTION_EVENT
{
    CONNECT_FAIL,
    CONNECT_PASS,
    CONNECT_SUCCESS = CONNECT_PASS,
    CONNECT_PASS_BLE_REMOTE,
    CONNECT_NUMBER_NOT_IN_D5,
    CONNECT_NO_RESPONSE_FROM_D5,
    CONNECT_FAIL_BLE_STACK_ERROR,
    CONNECT_LOCK_DOWN_NOT_FOUND,
    CONNECT_PERMANENT_NO_SPACE_CONNECTED_AS_SINGLE_SESSION,
    CONNECT_BUTTON_INFO_FROM_D5,
    CONNECT_LCD_BUTTON_WAS_NOT_PRESSED,
    CONNECT_LCD_CORRECT_BUTTON_PRESSED,
    CONNECT_LCD_INCORRECT_BUTTON_PRESSED,
    /// <summary>
    /// What SmartDeviceDetailPageViewModel calls a successful re-read of the remote template, which
    /// AddUserRemoteTemplate reports as CONNECT_PASS.
    /// </summary>
    DICTIONARY_SUCCESS = CONNECT_PASS
}

public class ConnectionEventArgs : EventArgs
{
    public CONNECTION_EVENT ConnectionEvent { get; set; }
}

/// <summary>
/// A RAM object read from the operator, with the logical address it was read from.
/// </summary>
public class RamFileReadCompletedEventArgs : EventArgs
{
    public LogicalAddressesEnum RamFileLogicalAddressEnum { get; set; }
    public byte[] data { get; set; }
}

public class FileReadCompletedEventArgs : EventArgs
{
    public byte[] data { get; set; }
}

/// <summary>
/// A request the operator did not answer.
/// </summary>
public class TransactionFailedEventArgs : EventArgs
{
}

public class UrcEventArgs : EventArgs
{
}

public class CommandExecutedEventArgs : EventArgs
{
}
