/*
 * Gives the tint for gate or door status icons. An "Open", "Closed" or "Running" state clears the
 * tint to transparent, and any other state or action type keeps the color passed in.
 */
using LorviVio.Enums;

namespace LorviVio.Mappers;

public class GsmGateStatusImageTintMapper
{
  public static Color Map(string stateDescription, GsmActionTypeEnum actionType, Color currentColor)
  {
    if (actionType != GsmActionTypeEnum.GateStatus && actionType != GsmActionTypeEnum.DoorStatus)
      return currentColor; // only for gate status or door status activations

    switch (stateDescription)
    {
      case "Open":
        return Colors.Transparent;
      case "Closed":
        return Colors.Transparent;
      case "Running":
        return Colors.Transparent;
      default:
        return currentColor;
    }
  }
}
