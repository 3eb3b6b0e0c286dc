using DranoNoRemote.Utilities;
using LorviVio.Constants;
using LorviVio.Database;
using LorviVio.Enums.AccessSharing;
using LorviVio.Enums.Activations;
using LorviVio.Events;
using LorviVio.Firmware.Structures;
using LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Interfaces;
using LorviVio.Models;
using Prism.Events;

namespace LorviVio.Services;

/// <summary>
/// Sends actions to Smart operators as a BLE remote, and keeps their actions and favourites.
/// An action is two exchanges on the remote service, each packet a SecurityHeaderStruct naming the
/// packet (ActivationPacketTypeEnum) followed by its body: an authentication request with the phone
/// number's parts, answered with the result and a session key, then an activation request with the
/// configuration version, the trigger and the session key, answered with the ActivationResponseEnum
/// value. The header's encryption versions are 0: the packets go unencrypted. A shared device is first
/// cleared by the access-sharing server and is sent to as its owner; demo devices answer at once.
/// </summary>
public class ActivationService(
    ITransferService transferService,
    IDatabaseService database,
    IUserRegistrationService userRegistrationService,
    IAccessSharingService accessSharingService,
    ILoggerService loggerService,
    IEventAggregator eventAggregator) : IActivationService
{
    public async Task<ActivationResponseEnum> SendActivation(OperatorModel operatorModel, int triggerId)
    {
        if (operatorModel.IsDemoOperator)
            return ActivationResponseEnum.ACTIVATION_OK;

        try
        {
            if (!operatorModel.IsSharedDevice)
                return await SendBleActivation(operatorModel, triggerId, (await userRegistrationService.GetUserAsync()).Number);

            var sharedAccess = await database.GetSharedAccessByGuidAsync(operatorModel.SharedAccessGuid);
            if (sharedAccess == null)
                return ActivationResponseEnum.ACCCESS_SHARE_EXPIRED;

            var shareResponse = await accessSharingService.SendActivation(sharedAccess, triggerId, operatorModel);
            if (shareResponse != ActionResponseEnum.Success)
                return shareResponse is ActionResponseEnum.Failed or ActionResponseEnum.CommunicationFailed
                    ? ActivationResponseEnum.ACTIVATION_FAILED
                    : ActivationResponseEnum.ACCCESS_SHARE_EXPIRED;

            var response = await SendBleActivation(operatorModel, triggerId, sharedAccess.Owner.User.Number);
            await accessSharingService.ActivationDeviceResult(sharedAccess, response);
            return response;
        }
        catch (Exception e)
        {
            loggerService.LogException(EventConstants.ActionFailed, e);
            return ActivationResponseEnum.ACTIVATION_FAILED;
        }
    }

    private async Task<ActivationResponseEnum> SendBleActivation(OperatorModel operatorModel, int triggerId, string phoneNumber)
    {
        loggerService.LogEvent(EventConstants.SendingActivation, new { operatorModel.Uuid, triggerId });
        transferService.StopScanningForOperators();
        try
        {
            if ((await transferService.ConnectBleRemote(operatorModel)).ConnectionEvent != CONNECTION_EVENT.CONNECT_PASS_BLE_REMOTE)
                return ActivationResponseEnum.ACTIVATION_FAILED;

            var phoneNumberParts = userRegistrationService.GetPhoneNumberParts(phoneNumber);
            var authentication = await Exchange<AuthenticationResponseStruct>(operatorModel, ActivationPacketTypeEnum.AUTHENTICATION_REQUEST,
                new AuthenticationRequestStruct
                {
                    Lower = (uint)phoneNumberParts.Item1, Mid = (uint)phoneNumberParts.Item2, Upper = (uint)phoneNumberParts.Item3
                });
            if (authentication == null)
                return NoReply();
            if (authentication.Value.AuthenticationResponse != (byte)ActivationAuthenticationEnum.AUTHENTICATION_OK)
                return ActivationResponseEnum.ACTIVATION_USER_NOT_AUTHENTICATED;

            var activation = await Exchange<ActivationResponseStruct>(operatorModel, ActivationPacketTypeEnum.ACTIVATION_REQUEST,
                new ActivationRequestStruct
                {
                    ConfigurationVersion = operatorModel.ConfigurationVersion,
                    ActivationId = (short)triggerId,
                    SessionKey = authentication.Value.SessionKey
                });
            return activation == null ? NoReply() : (ActivationResponseEnum)activation.Value.ActivationResponse;
        }
        finally
        {
            transferService.Disconnect();
            transferService.StartScanningForOperators();
        }
    }

    /// <summary>
    /// Sends one request and reads the reply's body, or returns null when no reply (or a NACK) came.
    /// </summary>
    private async Task<TResponse?> Exchange<TResponse>(OperatorModel operatorModel, ActivationPacketTypeEnum packetType, object request)
        where TResponse : struct
    {
        var header = ObjectToByteArrayConverter.ObjectToByteArray(new SecurityHeaderStruct { PacketIdentifier = (byte)packetType });
        var timeoutMs = (await database.GetSettingsAsync()).ConnectionTimeoutS * 1000;
        var reply = await transferService.SendActivationPacket(operatorModel, header.Concat(ObjectToByteArrayConverter.ObjectToByteArray(request)).ToArray(), timeoutMs);
        if (reply == null || reply.Length < header.Length + System.Runtime.InteropServices.Marshal.SizeOf<TResponse>()
            || reply[2] != (byte)packetType + 1)
            return null;

        return ByteArrayToObjectConverter.ByteArrayToObject<TResponse>(reply[header.Length..]);
    }

    /// <summary>
    /// A missing reply after the user cancelled (BleManagerService keeps the request in preferences) is a
    /// cancellation; otherwise it is a time-out.
    /// </summary>
    private static ActivationResponseEnum NoReply()
    {
        if (!Preferences.Get("CancellationRequestedKey", false))
            return ActivationResponseEnum.ACTIVATION_TIMEOUT;

        Preferences.Set("CancellationRequestedKey", false);
        return ActivationResponseEnum.ACTIVATION_CANCELLATION_REQUESTED;
    }

    public Task<List<ActivationModel>> GetActivations(Guid operatorGuid) => database.GetActivationsByOperatorGuidAsync(operatorGuid);

    public Task<List<ActivationModel>> GetFavorites() => database.GetFavoriteActivationsAsync();

    /// <summary>
    /// New favourites go to the end of the favourites, in the order given.
    /// </summary>
    public async Task<bool> AddFavorites(List<ActivationModel> activationModel)
    {
        var nextIndex = (await database.GetFavoriteActivationsAsync()).Select(x => x.FavoriteIndex).DefaultIfEmpty(-1).Max() + 1;
        foreach (var activation in activationModel.Where(x => !x.Favorite))
        {
            activation.Favorite = true;
            activation.FavoriteIndex = nextIndex++;
            await database.UpdateActivationAsync(activation);
        }
        eventAggregator.GetEvent<FavoritesUpdatedEvent>().Publish();
        return true;
    }

    public async Task<bool> RemoveFavorites(List<ActivationModel> activationModel)
    {
        foreach (var activation in activationModel)
        {
            activation.Favorite = false;
            activation.FavoriteIndex = -1;
            await database.UpdateActivationAsync(activation);
        }
        eventAggregator.GetEvent<FavoritesUpdatedEvent>().Publish();
        return true;
    }
}
