/*
 * Reacts to geofence status changes by loading the stored geofence whose Guid is the region
 * identifier. For a user geofence with triggers, it posts a notification asking whether to run its
 * first trigger. The notification carries the whole geofence as JSON under "GeoFencePayload" on
 * the channel that NotificationDelegate.OnEntry reads back.
 */
using LorviVio.Database;
using LorviVio.Models.GeoFences;
using LorviVio.Resources.LanguageResources;
using Newtonsoft.Json;
using Prism.Events;
using Shiny.Locations;
using Shiny.Notifications;

namespace LorviVio.Shiny;

internal class GeoFenceDelegate : IGeofenceDelegate
{
    INotificationManager notificationManager;
    IGeofenceManager geofenceManager;
    readonly IDatabaseService _database;

    public GeoFenceDelegate(INotificationManager notificationManager, IGeofenceManager geofenceManager)
    {
        this.notificationManager = notificationManager;
        this.geofenceManager = geofenceManager;
        _database = new DatabaseService();
    }

    public async Task OnStatusChanged(GeofenceState newStatus, GeofenceRegion region)
    {
        Console.WriteLine($"GEOFENCE: STATUS CHANGED: {newStatus}");

        var geoFenceDB = await _database.GetGeoFenceAsync(new Guid(region.Identifier));
        // A region with no stored geofence is stopped so it cannot fire again.
        if (geoFenceDB == null)
        {
            await geofenceManager.StopMonitoring(region.Identifier);
            return;
        }

        // Ignore if System geofence.
        if (geoFenceDB.IsSystemGeoFence)
        {
            return;
        }

        // Check if any triggers available...
        if (geoFenceDB.GeoFenceTriggers.FirstOrDefault() == null)
        {
            await geofenceManager.StopMonitoring(region.Identifier);
            return;
        }

        var payloadDictionary = new Dictionary<string, string>
        {
            { "GeoFencePayload", JsonConvert.SerializeObject(geoFenceDB) },
        };

        // Any status other than Entered gets the exited title text. The message names only the
        // first trigger. The notification clears itself after 300000 ms, which is five minutes.
        var notification = new AndroidNotification
        {
            Title = $"{geoFenceDB.GeoFenceName} {(newStatus == GeofenceState.Entered ? LanguageResource.GeoActionEnteredState : LanguageResource.GeoActionExitedState)}",
            Message = $"{LanguageResource.GeoActionPerform}: {LanguageHelpers.Translate(geoFenceDB.GeoFenceTriggers.FirstOrDefault()?.TriggerName ?? "")}?",
            Payload = payloadDictionary,
            Channel = "com.velnevel.dranonoremote.geofencev2",
            SetTimeoutAfterMilliseconds = 300000L,
            AutoCancel = true,
        };
        await notificationManager.Send(notification);
    }
}
