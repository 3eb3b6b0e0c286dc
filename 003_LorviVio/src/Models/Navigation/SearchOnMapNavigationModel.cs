/*
 * Map search input made of a Shiny position and a radius in whole meters.
 */
using Shiny.Locations;

namespace LorviVio.Models.Navigation;

internal class SearchOnMapNavigationModel
{
    public Position Position { get; set; }
    public int RadiusMeters { get; set; }
}
