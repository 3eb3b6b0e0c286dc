/*
 * Turns incoming remote advertising packets into notification handling for a known operator, and
 * supplies the placeholder status and overlay tiles shown before real data exists.
 * ParseNotificationFlags looks up the packet's operator in the database and passes the operator
 * and packet to a NotificationFlagRouter. That router is built once here from the same event
 * aggregator, database and notification manager the service receives. A single busy flag stops
 * packet parsing from running twice at once, so packets that arrive while one is being routed are
 * dropped, not queued. The two static helpers depend only on product code and demo mode and share
 * no state with the instance.
 */
using LorviVio.Database;
using LorviVio.Firmware.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.NotificationFlags;
using LorviVio.Resources.LanguageResources;
using Prism.Events;
using Shiny.Notifications;

namespace LorviVio.Services;

public class NotificationFlagService : INotificationFlagService
{
    readonly IEventAggregator _eventAggregator;
    readonly IDatabaseService _bleRemoteDatabase;
    readonly INotificationManager _notificationManager;
    
    readonly NotificationFlagRouter _notificationFlagRouter;
    
    OperatorModel? _operator;
    /// <summary>
    /// Stays set for the whole of one parse, including the awaited lookup and routing, and is
    /// cleared on both the unknown-operator exit and normal completion.
    /// </summary>
    bool _parseNotificationsFlagsLock;
    
    public NotificationFlagService(IEventAggregator eventAggregator,
        IDatabaseService bleRemoteDatabase, INotificationManager notificationManager)
    {
        _eventAggregator = eventAggregator;
        _bleRemoteDatabase = bleRemoteDatabase;
        _notificationManager = notificationManager;

        _notificationFlagRouter = new NotificationFlagRouter(_eventAggregator, _bleRemoteDatabase, _notificationManager);
    }
    
    public async Task ParseNotificationFlags(RemoteAdvertisingPacket remoteAdvertisingPacket)
    {
        // A packet that arrives while another is still being parsed is ignored outright, not
        // deferred.
        if (_parseNotificationsFlagsLock) return;
        _parseNotificationsFlagsLock = true;
        
        OperatorModel? tempOperator = await _bleRemoteDatabase.GetOperatorByGuidAsync(remoteAdvertisingPacket.OperatorUuid);
        
        // Packets from operators not in the database are discarded, and the busy flag must be
        // cleared here or every later packet would be ignored.
        if (tempOperator is null)
        {
            _parseNotificationsFlagsLock = false;
            return;
        }

        _operator = tempOperator;
        await _notificationFlagRouter.Route(_operator, remoteAdvertisingPacket);
        _parseNotificationsFlagsLock = false;
    }
    
    public static OperatorStatusModel GetDefaultStatus(InfraVersionProductCodeEnum productCode, bool isDemoMode)
    {
        // Demo mode shows a closed, healthy-looking operator; otherwise limits-not-set and lost
        // are both raised and the title reads unknown.
        OperatorStatusModel operatorStatus = new()
        {
            LimitsNotSet = !isDemoMode,
            Lost = !isDemoMode,
            Title = isDemoMode ? LanguageResource.Closed : LanguageResource.Unknown,
        };
        
        // Any product code other than the two listed falls back to the dx images, e.g. D3_CORE in
        // demo mode gets dx_status_closed.png.
        operatorStatus.ImageUri = productCode switch
        {
            InfraVersionProductCodeEnum.SDO4SMART => isDemoMode ? "sdo_status_closed.png" : "sdo_status_unknown.png",
            InfraVersionProductCodeEnum.VX_CORE => isDemoMode ? "vx_status_closed.png" : "vx_status_unknown.png",
            _ => isDemoMode ? "dx_status_closed.png" : "dx_status_unknown.png",
        };
        
        return operatorStatus;
    }

    public static List<OverlayItemModel> GetDefaultOverlayItems(InfraVersionProductCodeEnum productCode, bool isDemoOperator)
    {
        // Holds the localised unknown text, falling back to an empty string only if the resource
        // is null.
        string emptyString = LanguageResource.Unknown ?? "";
        
        var overLayItemsModels = new List<OverlayItemModel>
        {
            new()
            {
                Title = LanguageResource.Battery, ImageUri = "status_battery.png", Description = isDemoOperator ? LanguageResource.Good : emptyString,
                IsHealthy = isDemoOperator ? true : null, AutomationID = "StatusBatteryOvrLyItm"
            },
            new()
            {
                Title = LanguageResource.Power, ImageUri = "status_power.png", Description = isDemoOperator ? LanguageResource.On : emptyString,
                IsHealthy = isDemoOperator ? true : null, AutomationID = "StatusPowerOvrLyItm"
            },
            new()
            {
                Title = LanguageResource.Health, ImageUri = "status_health.png", Description = isDemoOperator ? LanguageResource.Good : emptyString,
                IsHealthy = isDemoOperator ? true : null, AutomationID = "StatusHealthOvrLyItm"
            },
            new()
            {
                Title = LanguageResource.Alarm, ImageUri = "status_alarm.png",
                Description = isDemoOperator ? LanguageResource.Alarm : emptyString,
                IsHealthy = isDemoOperator ? true : null, AutomationID = "StatusAlarmOvrLyItm"
            }
        };
        
        // D3_CORE operators get no alarm tile: the alarm entry is last in the list, so removing
        // the final element leaves battery, power and health.
        if (productCode == InfraVersionProductCodeEnum.D3_CORE) overLayItemsModels.RemoveAt(overLayItemsModels.Count - 1);
        return overLayItemsModels;
    }
}
