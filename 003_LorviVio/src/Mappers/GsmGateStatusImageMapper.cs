/*
 * Chooses the status icon for gate or door status activations from their state text. Every other
 * activation keeps its current icon, which may be null.
 */
using LorviVio.Enums;

namespace LorviVio.Mappers;

public class GsmGateStatusImageMapper
{
  public static string Map(string? stateDescription, GsmActionTypeEnum actionType, string? currentIconUri)
  {
    if (actionType != GsmActionTypeEnum.GateStatus && actionType != GsmActionTypeEnum.DoorStatus)
      return currentIconUri; // only for gate status or door status activations

    // The match is exact and case-sensitive, so null or unrecognised text gets the unknown image,
    // the same as "Default".
    switch (stateDescription)
    {
      // Gate status uses dx_ images and door status uses sdo_ images, and a "Running" state shows
      // the opening image.
      case "Open":
        return actionType == GsmActionTypeEnum.GateStatus ? "dx_status_open.png" : "sdo_status_open.png";
      case "Closed":
        return actionType == GsmActionTypeEnum.GateStatus ? "dx_status_closed.png" : "sdo_status_closed.png";
      case "Running":
        return actionType == GsmActionTypeEnum.GateStatus ? "dx_status_opening.png" : "sdo_status_opening.png";
      case "Default":
        return actionType == GsmActionTypeEnum.GateStatus ? "dx_status_unknown.png" : "sdo_status_unknown.png";
      default:
        return actionType == GsmActionTypeEnum.GateStatus ? "dx_status_unknown.png" : "sdo_status_unknown.png";
    }
  }
}
