using LorviVio.Models.GeoFences;

namespace LorviVio.Models.Navigation;

/// <summary>
/// The geo-action to edit.
/// </summary>
public class AddEditGeoActionNavigationModel
{
    public GeoFenceModel GeoActionModel { get; set; }
}
