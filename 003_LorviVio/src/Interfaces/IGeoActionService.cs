/*
 * Geofence contract: check permissions, activate or reactivate V2 geofences, read the position and
 * resolve it to one or many addresses, and add, update, delete or describe geo actions.
 * Reactivation returns a geofence list, not a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorviVio.Database.Models.V2;
using LorviVio.Models.GeoFences;
using Shiny.Locations;

namespace LorviVio.Interfaces;

interface IGeoActionService
{
    Task<bool> IsGeoFencePermissionsAccepted();
    Task ActivateGeoFences(List<GeoFenceModelDbV2> geoFences);
    Task<List<GeoFenceModelDbV2>> CheckPermissionsAndReactivateGeoFences(List<GeoFenceModelDbV2> geoFences);
    Task<Position> GetCurrentPositionAsync();
    Task<string> GetAddressFromPositionAsync(Position position);
    Task<bool> AddOrUpdateGeoActionAsync(GeoFenceModel userGeoAction);
    Task DeleteGeoActionAsync(Guid groupIdentifier);
    Task<string> GetGeoActionStatus(GeoFenceModel geoAction);
    Task<List<string>> GetListOfAddressesFromPositionAsync(Position position);
}
