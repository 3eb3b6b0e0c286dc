/*
 * GSM device contract keyed by an integer device id. It covers configuration and status requests,
 * activations by IO number, starting and stopping IO status polls, user and airtime requests, and
 * notification mute control.
 */
using System.Threading.Tasks;
using LorviVio.Enums.Activations;
using LorviVio.Models.Notification;

namespace LorviVio.Interfaces;

public interface IGsmService
{
    /// <summary>
    /// The explicit public modifiers on these members match the interface default and change
    /// nothing.
    /// </summary>
    public Task RequestConfigurationsFromServer(int requestedDeviceId = -1);

    public Task RequestDeviceStatus(int deviceId);

    public Task<ActivationResponseEnum> SendActivation(int deviceId, int ioNumber, bool isDemoDevice = false, int gsmDeviceTimeout = 5);

    public Task StartIoStatusPoll(int deviceId, int currentRefreshPermission);

    public void StopIoStatusPoll();

    public Task<bool> RemoveUser(int deviceId);

    public Task<bool> RequestAirtime(int deviceId);

    public Task<bool> DeleteAllFromGweb();

    /// <summary>
    /// deviceId defaults to -1, the same default as RequestConfigurationsFromServer.
    /// </summary>
    public Task<bool> MuteNotifications(bool enable, int deviceId = -1);

    public Task<NotificationMuteStatusResponseApiModel> GetDevicesMuteStatus();

    public Task<bool> GetAndUpdateDeviceMuteStatus();

    public Task AddGSMDeviceTemplateDemoMode(bool isSpeakUltra);
}
