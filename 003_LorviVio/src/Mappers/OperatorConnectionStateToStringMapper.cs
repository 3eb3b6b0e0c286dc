using LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Mappers;

public static class OperatorConnectionStateToStringMapper
{
    /// <summary>
    /// Empty while the operator takes a connection; otherwise the text saying it is in use.
    /// </summary>
    public static string ToString(CONNECT_STATE connectState) =>
        connectState == CONNECT_STATE.APPBLUETOOTH_CONNECT_STATE_OK ? string.Empty : LanguageResource.DeviceInUse;
}
