/*
 * Facade that groups device, activation, favourite, notification and geofence queries, activation
 * by operator Guid, BLE scan and GSM poll switches, settings reads and the security PIN
 * authentication steps. It also returns the event aggregator, logger and BLE manager instances
 * directly.
 */
using LorviVio.Enums;
using LorviVio.Enums.Activations;
using LorviVio.Models;
using LorviVio.Models.Security;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorviVio.Models.GeoFences;

namespace LorviVio.Interfaces;

/// <summary>
/// Internal, since no access modifier is given.
/// </summary>
interface IBackgroundMediatorService
{
    Task<List<OperatorModel>> GetAllDevicesAsync();
    Task<List<ActivationModel>> GetFavoritesAsync();
    Task<List<ActivationModel>> GetFavoritesWithStatusesAsync();
    Task<List<ActivationModel>> GetActivationsAsync(Guid operatorGuid);
    Task<List<ActivationModel>> GetActivationsWithStatusesAsync(Guid operatorGuid);
    Task<List<NotificationModel>> GetNotificationsAsync();
    /// <summary>
    /// Takes an operator Guid instead of an OperatorModel, unlike
    /// IActivationService.SendActivation.
    /// </summary>
    Task<ActivationResponseEnum> PerformActivationAsync(Guid operatorUuid, int triggerId);
    Task<OperatorModel> GetOperatorAsync(Guid operatorUuid);
    IEventAggregator GetEventAggregator();
    ILoggerService GetLoggerService();
    void StartBleScanning();
    void StopBleScanning();
    void StartGsmPolling();
    void StopGsmPolling();
    Task<DefaultHomeViewEnum> GetDefaultHomeViewAsync();
     IBleManagerService GetBleManagerService();
     /// <summary>
     /// TapLock is the only read-write member here, a plain bool with no change event.
     /// </summary>
     bool TapLock { get; set; }
     Task<bool> CarAppRequiresDoubleTapActivationsAsync();
     Task<bool> WidgetRequiresDoubleTapActivationsAsync();
     Task<int> GetConnectionTimeoutSecondsAsync();
     Task<bool> TextToSpeechActivatedAsync();
     Task<UserAuthenticationModel> GetSecurityPinAsync();
     /// <summary>
     /// PIN authentication is spread over notification, task and subscription members;
     /// SubscribeForUserAuthenticationResult and UnsubscribeForUserAuthenticationResult form a
     /// pair.
     /// </summary>
     Task SendPinAuthenticationNotification();
     Task RemovePinAuthenticationNotification();
     Task<RequestSecurityPinTaskResult> CompleteAuthenticationTask();
     void SubscribeForUserAuthenticationResult();
     void UnsubscribeForUserAuthenticationResult();
     Task StopAuthenticationTask();
     Task<GeoFenceModel> GetGeoFenceAsync(Guid regionIdentifier);
}
