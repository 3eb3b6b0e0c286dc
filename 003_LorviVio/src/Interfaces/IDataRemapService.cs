/*
 * Moves stored data from database V1 to V2. It offers a sync check for whether a remap is needed,
 * the async whole-database remap, and list remaps per type that return V2 models.
 */
using LorviVio.Database.Models.V2;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

public interface IDataRemapService
{
    bool CheckIfDataRemapIsRequired();

    Task RemapDatabaseV1ToV2();

    List<ActivationModelDbV2> RemapActionStatusItems(List<ActivationModelDbV2> actions);

    List<OperatorModelDbV2> RemapDevices(List<OperatorModelDbV2> devices);

    OperatorModelDbV2 RemapDevice(OperatorModelDbV2 device);

    List<NotificationModelDbV2> RemapNotifications(List<NotificationModelDbV2> notifications);

    List<GeoFenceModelDbV2> RemapGeoActions(List<GeoFenceModelDbV2> geoActions);
}
