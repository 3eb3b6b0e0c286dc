/*
 * Manages location-triggered actions. Each one is stored as a group of geofence rows in the
 * database and registered as Shiny geofence regions. IsGeoFencePermissionsAccepted guards every
 * add and reactivation. It checks always-on location and notification access and sends the user to
 * settings when they are missing. Adding or updating a user geofence also keeps companion system
 * geofences in the same group in step. There is at most one entry fence and one exit fence, with
 * radii shifted from the user's radius. All of a group's rows share GroupIdentifier, and each
 * region is keyed by its Identifier string so it can be stopped later. Geocoding helpers turn a
 * position into address text.
 */
using Microsoft.Maui.Devices.Sensors;
using LorviVio.Database;
using LorviVio.Database.Models.V2;
using LorviVio.Interfaces;
using LorviVio.Models.GeoFences;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Plugin.GoogleClient.Shared;
using Shiny;
using Shiny.Locations;
using Shiny.Notifications;
using System.Reactive.Linq;
using ApplicationModel = Microsoft.Maui.ApplicationModel;
using LocalGeofenceManager = Shiny.Locations.IGeofenceManager;
using Position = Shiny.Locations.Position;

namespace LorviVio.Services;

internal class GeoActionService(
    LocalGeofenceManager geofenceManager,
    IAlertService alertService,
    INotificationManager notificationManager,
    IGpsManager gpsManager,
    IPermissionService permissionService,
    IDatabaseService databaseService,
    ILoggerService loggerService) : IGeoActionService
{
    /// <summary>
    /// An entry system fence is this many meters larger than the user fence. For example, a 200 m
    /// user fence gets a 350 m entry fence.
    /// </summary>
    private const int OnEntrySystemGeoActionRadiusMeters = 150;
    private const int OnExitSystemGeoActionRadiusMetersMinimum = 50;
    private const int OnExitSystemGeoActionRadiusMetersMaximum = 100;
    /// <summary>
    /// User radii below this value (150 m) shrink by the 50 m minimum for the exit fence. Radii of
    /// 150 m or more shrink by 100 m.
    /// </summary>
    private const int OnExitSystemGeoActionRadiusMetersThreshold = OnEntrySystemGeoActionRadiusMeters;

    /// <summary>
    /// Returns true only when notification access is available and location access is usable.
    /// Location is usable when LocationAlways is already granted, or when geofence access becomes
    /// Available on the first request or on the one retry after settings are opened.
    /// </summary>
    public async Task<bool> IsGeoFencePermissionsAccepted()
    {
        var locationPermissionGranted = await ApplicationModel.Permissions.CheckStatusAsync<ApplicationModel.Permissions.LocationAlways>();
        if (locationPermissionGranted != ApplicationModel.PermissionStatus.Granted)
        {
            await alertService.DisplayAlert(
                        LanguageResource.GeoFenceLocationPermissionRequiredTitle,
                        LanguageResource.GeoFenceRequireLocationAlwaysPermissionAndroid,
                        LanguageResource.Ok);

            // Temporary workaround, should be done when adding geofence but crashes in current version of Shiny
            // https://github.com/shinyorg/shiny/issues/1321
            // https://github.com/shinyorg/shiny/pull/1326
            if (PlatformHardware.IsAndroid() && DeviceInfo.Version.Major >= 11)
            {
                await ApplicationModel.Permissions.RequestAsync<ApplicationModel.Permissions.Reminders>();
            }

            // If the first request is not Available, the location settings are opened and access
            // is requested once more before giving up.
            var geoFenceAccessState = await geofenceManager.RequestAccess();
            if (geoFenceAccessState != AccessState.Available)
            {
                permissionService.ShowLocationSettings();
                geoFenceAccessState = await geofenceManager.RequestAccess();

                if (geoFenceAccessState != AccessState.Available)
                {
                    await alertService.DisplayAlert(
                        LanguageResource.GeoFenceLocationPermissionRequiredTitle,
                        LanguageResource.GeoFenceRequireLocationAlwaysPermissionIos,
                        LanguageResource.Ok);
                    return false;
                }
            }
        }

        // Notification access is checked on every call, even when location was already granted.
        var notificationResponse = await notificationManager.RequestAccess();
        if (notificationResponse != AccessState.Available)
        {
            await alertService.DisplayAlert(
                LanguageResource.GeoAction, LanguageResource.GeoActionNotificationPermission, LanguageResource.Ok);
            permissionService.ShowAppDetailSettings();
            return false;
        }

        return true;
    }

    public async Task<List<GeoFenceModelDbV2>> CheckPermissionsAndReactivateGeoFences(List<GeoFenceModelDbV2> geoFences)
    {
        var geoFencesToAddToDb = new List<GeoFenceModelDbV2>();

        // An empty input returns at once, so the user sees no permission prompts.
        if (!geoFences.Any())
        {
            return geoFencesToAddToDb;
        }

        var isGeoFencePermissionsAccepted = await IsGeoFencePermissionsAccepted();
        if (isGeoFencePermissionsAccepted)
        {
            // On success, the same list instance is returned to the caller for saving.
            await ActivateGeoFences(geoFences);
            geoFencesToAddToDb = geoFences;
        }
        else
        {
            geoFencesToAddToDb = new List<GeoFenceModelDbV2>();
            await alertService.DisplayAlert(
                LanguageResource.InsufficientPermissionsGeoActionPopupTitle,
                LanguageResource.InsufficientPermissionsGeoActionPopupBody,
                LanguageResource.Ok
            );
        }

        return geoFencesToAddToDb;
    }

    public async Task ActivateGeoFences(List<GeoFenceModelDbV2> geoFences)
    {
        // All current monitoring is stopped first, so the monitored regions afterward are exactly
        // the ones in this list.
        await geofenceManager.StopAllMonitoring();

        foreach (var geoFence in geoFences)
        {
            // The region id is the fence's Identifier string, the same key used by StopMonitoring
            // when fences are updated or deleted.
            await geofenceManager.StartMonitoring(new GeofenceRegion(
                geoFence.Identifier.ToString(),
                new Position(geoFence.GeoFenceLatitude, geoFence.GeoFenceLongitude),
                Distance.FromMeters(geoFence.GeoFenceRadiusMeters))
            {
                NotifyOnEntry = geoFence.NotifyOnEntry,
                NotifyOnExit = geoFence.NotifyOnExit,
                SingleUse = false
            });
        }
    }

    public async Task<Position> GetCurrentPositionAsync()
    {
        var reading = await gpsManager.GetCurrentPosition();
        return reading.Position;
    }

    public async Task<string> GetAddressFromPositionAsync(Position position)
    {
        Placemark? placemark;

        try
        {
            // Only the first placemark is used. A geocoding failure is logged and gives an empty
            // string instead of an exception.
            placemark = (await Geocoding.Default.GetPlacemarksAsync(position.Latitude, position.Longitude)).FirstOrDefault();
        }
        catch (Exception e)
        {
            loggerService.LogException(e.Message, e);
            return "";
        }

        if (placemark == null)
        {
            return "";
        }

        var address = $"{placemark.SubThoroughfare} {placemark.Thoroughfare}, {placemark.SubLocality}, {placemark.Locality}, {placemark.AdminArea}, {placemark.PostalCode}";

        return address;
    }

    /// <summary>
    /// Geocoding exceptions are not caught here. The comma after the street part is added only when
    /// SubThoroughfare or Thoroughfare has text. Otherwise the string begins with a space before
    /// SubLocality.
    /// </summary>
    public async Task<List<string>> GetListOfAddressesFromPositionAsync(Position position)
    {
        var placemarks = await Geocoding.Default.GetPlacemarksAsync(position.Latitude, position.Longitude);
        var addresses = placemarks
            .Select(placemark =>
            $"{placemark.SubThoroughfare} {placemark.Thoroughfare}" +
            $"{(!String.IsNullOrEmpty(placemark.SubThoroughfare) || !String.IsNullOrEmpty(placemark.Thoroughfare) ? "," : "")}"
            + $" {placemark.SubLocality}, {placemark.Locality}, {placemark.AdminArea}, {placemark.PostalCode}")
            .ToList();

        return addresses;
    }

    public async Task<bool> AddOrUpdateGeoActionAsync(GeoFenceModel userGeoAction)
    {
        var geoFenceAccessState = await IsGeoFencePermissionsAccepted();
        // Returns false without touching the database when permissions are refused or the model
        // has no GroupIdentifier.
        if (!geoFenceAccessState || !userGeoAction.GroupIdentifier.HasValue)
        {
            return false;
        }

        // The group is loaded before the user fence is saved, so isUpdate reflects whether the
        // group existed before this call.
        var existingGeoActions = await databaseService.GetGeoFencesByGroupIdAsync(userGeoAction.GroupIdentifier.Value);

        var isUpdate = existingGeoActions.Any();

        // These start as the user's chosen directions. Each is cleared below once an existing
        // system fence already covers it, so only missing system fences get created.
        var createOnEntrySystemGeoAction = userGeoAction.NotifyOnEntry;
        var createOnExitSystemGeoAction = userGeoAction.NotifyOnExit;

        await AddOrUpdateGeoActionAndStartMonitor(userGeoAction);

        if (isUpdate)
        {
            var systemGeoActions = existingGeoActions.Where(g => g.IsSystemGeoFence).ToList();

            foreach (var systemGeoAction in systemGeoActions)
            {
                // User toggled off either OnEntry or OnExit
                if ((systemGeoAction.NotifyOnEntry && !userGeoAction.NotifyOnEntry) || (systemGeoAction.NotifyOnExit && !userGeoAction.NotifyOnExit))
                {
                    await databaseService.DeleteGeoFenceAsync(systemGeoAction.Identifier);
                    await geofenceManager.StopMonitoring(systemGeoAction.Identifier.ToString());
                }
                else
                {
                    systemGeoAction.GeoFenceLatitude = userGeoAction.GeoFenceLatitude;
                    systemGeoAction.GeoFenceLongitude = userGeoAction.GeoFenceLongitude;
                    systemGeoAction.GeoFenceName = $"{userGeoAction.GeoFenceName}System{(systemGeoAction.NotifyOnEntry ? "OnEntry" : "OnExit")}";
                    // A kept system fence follows the user's new position, name and radius. Its
                    // radius is recalculated from its own direction.
                    systemGeoAction.GeoFenceRadiusMeters = GetSystemGeoActionRadiusMeters(systemGeoAction.NotifyOnEntry, userGeoAction.GeoFenceRadiusMeters);

                    await AddOrUpdateGeoActionAndStartMonitor(systemGeoAction);

                    if (systemGeoAction.NotifyOnEntry)
                    {
                        createOnEntrySystemGeoAction = false;
                    }

                    if (systemGeoAction.NotifyOnExit)
                    {
                        createOnExitSystemGeoAction = false;
                    }
                }
            }
        }

        // Runs for new groups and for updates where the user turned on a direction that had no
        // system fence yet.
        if (createOnEntrySystemGeoAction)
        {
            await CreateSystemGeoAction(true, userGeoAction.GeoFenceLatitude, userGeoAction.GeoFenceLongitude, userGeoAction.GeoFenceName, userGeoAction.GeoFenceRadiusMeters, userGeoAction.GroupIdentifier.Value);
        }

        if (createOnExitSystemGeoAction)
        {
            await CreateSystemGeoAction(false, userGeoAction.GeoFenceLatitude, userGeoAction.GeoFenceLongitude, userGeoAction.GeoFenceName, userGeoAction.GeoFenceRadiusMeters, userGeoAction.GroupIdentifier.Value);
        }

        return true;
    }

    public async Task DeleteGeoActionAsync(Guid groupIdentifier)
    {
        // Stops monitoring and deletes every row in the group, both the user fence and its system
        // fences.
        var geoActionsGroup = await databaseService.GetGeoFencesByGroupIdAsync(groupIdentifier);

        foreach (var geoAction in geoActionsGroup)
        {
            await geofenceManager.StopMonitoring(geoAction.Identifier.ToString());
            await databaseService.DeleteGeoFenceAsync(geoAction.Identifier);
        }
    }

    public async Task<string> GetGeoActionStatus(GeoFenceModel geoAction)
    {
        // Builds a region from the model's Identifier, position and radius and asks Shiny for its
        // current state. Any state other than Entered or Exited maps to the unknown text.
        var geoActionState = await geofenceManager.RequestState(
            new GeofenceRegion(geoAction.Identifier.ToString(),
            new Position(geoAction.GeoFenceLatitude, geoAction.GeoFenceLongitude),
            Distance.FromMeters(geoAction.GeoFenceRadiusMeters)));

        return geoActionState switch
        {
            GeofenceState.Entered => LanguageResource.GeoActionEnteredState,
            GeofenceState.Exited => LanguageResource.GeoActionExitedState,
            _ => LanguageResource.GeoActionUnknownState,
        };
    }

    /// <remarks>only 1 system geofence per geo action can be added in database,
    /// database is using primary key that is set to Identifier
    /// </remarks>
    private async Task AddOrUpdateGeoActionAndStartMonitor(GeoFenceModel geoAction)
    {
        // The row is saved before monitoring starts. A save failure then leaves no region
        // registered for the fence.
        await databaseService.AddUpdateGeoFenceAsync(geoAction);

        await geofenceManager.StartMonitoring(new GeofenceRegion(
            geoAction.Identifier.ToString(),
            new Position(geoAction.GeoFenceLatitude, geoAction.GeoFenceLongitude),
            Distance.FromMeters(geoAction.GeoFenceRadiusMeters))
        {
            NotifyOnEntry = geoAction.NotifyOnEntry,
            NotifyOnExit = geoAction.NotifyOnExit,
            SingleUse = false
        });
    }

    private async Task CreateSystemGeoAction(bool notifyOnEntry, double latitude, double longitude, String name, int radiusMeters, Guid groupIdentifier)
    {
        // Each system fence gets a fresh Identifier, watches exactly one direction, and carries
        // the user's GroupIdentifier. That makes the update and delete paths find it by group.
        GeoFenceModel systemGeoFence = new GeoFenceModel
        {
            Identifier = Guid.NewGuid(),
            GeoFenceLatitude = latitude,
            GeoFenceLongitude = longitude,
            GeoFenceName = name + "System" + (notifyOnEntry ? "OnEntry" : "OnExit"),
            GeoFenceRadiusMeters = GetSystemGeoActionRadiusMeters(notifyOnEntry, radiusMeters),
            NotifyOnEntry = notifyOnEntry,
            NotifyOnExit = !notifyOnEntry,
            GeoFenceAddress = "",
            GeoFenceTriggers = [],
            IsSystemGeoFence = true,
            GroupIdentifier = groupIdentifier
        };

        await AddOrUpdateGeoActionAndStartMonitor(systemGeoFence);
    }

    /// <summary>
    /// Worked examples: an exit fence for a 100 m user radius gives 100 - 50 = 50, and for 200 m
    /// gives 200 - 100 = 100. An entry fence for 200 m gives 200 + 150 = 350.
    /// </summary>
    private int GetSystemGeoActionRadiusMeters(bool notifyOnEntry, int userGeoFenceRadiusMeters)
    {
        // onexit we have to set this system geofence radius to be smaller than user one so it will send 1 notification of Exit, onEntry i have to set to be bigger so it will send 1 notification on entry
        if (notifyOnEntry == false)
        {
            if (userGeoFenceRadiusMeters < OnExitSystemGeoActionRadiusMetersThreshold)
            {
                return userGeoFenceRadiusMeters - OnExitSystemGeoActionRadiusMetersMinimum;
            }

            return userGeoFenceRadiusMeters - OnExitSystemGeoActionRadiusMetersMaximum;
        }
        else
        {
            return userGeoFenceRadiusMeters + OnEntrySystemGeoActionRadiusMeters;
        }
    }
}
