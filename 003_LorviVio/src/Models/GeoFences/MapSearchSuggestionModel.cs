/*
 * Pairs a readable address with its MAUI location for one search suggestion.
 */
using Microsoft.Maui.Devices.Sensors;

namespace LorviVio.Models.GeoFences;

public class MapSearchSuggestionModel
{
    public string Address { get; set; }
    public Location Location { get; set; }
}
