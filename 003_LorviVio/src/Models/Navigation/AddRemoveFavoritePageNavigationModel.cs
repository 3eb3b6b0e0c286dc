using LorviVio.Enums;

namespace LorviVio.Models.Navigation;

/// <summary>
/// Opens the favourites page to add the actions of one device or to remove favourites.
/// </summary>
public class AddRemoveFavoritePageNavigationModel
{
    public Guid? DeviceGuid { get; set; }
    public AddRemoveFavoritePageModeEnum Mode { get; set; }
}
