/*
 * Chooses the status label color for an activation from its state text, the app's light or dark
 * theme, and whether the state equals its on-state name.
 */
using LorviVio.Enums;
using LorviVio.Models;
using Application = Microsoft.Maui.Controls.Application;

namespace LorviVio.Mappers;

public static class GsmStateDescriptionToStatusLabelColorMapper
{
  public static Color Map(ActivationModel activation)
  {
    if (activation.Type == GsmActionTypeEnum.NotApplicable || activation.Type == GsmActionTypeEnum.Action)
    {
      return Colors.Transparent;
    }

    var on = activation.IoStateDescription == activation.OnStateName;

    // Without a current Application no theme can be read, so the label stays transparent.
    if (Application.Current != null)
    {
      var appTheme = Application.Current.RequestedTheme;
      switch (activation.Type)
      {
        case GsmActionTypeEnum.Status:
        case GsmActionTypeEnum.DoorStatus:
        case GsmActionTypeEnum.GateStatus:
        case GsmActionTypeEnum.LatchingAction:
          // Exact "Open", "Closed" and "Running" texts take priority. Any other text counts as
          // open when it equals OnStateName and as closed otherwise, and only the open and running
          // colors change with the theme.
          return activation.IoStateDescription switch
          {
            "Open" => appTheme == AppTheme.Dark ? Color.FromArgb("#FFD8DA6A") : Color.FromArgb("#FFD4AE28"),
            "Closed" => Color.FromArgb("#FF9E9E9E"),
            "Running" => appTheme == AppTheme.Dark ? Color.FromArgb("#FFA8DC7F") : Color.FromArgb("#FF718C21"),
            _ => on 
                ? (appTheme == AppTheme.Dark ? Color.FromArgb("#FFD8DA6A") : Color.FromArgb("#FFD4AE28")) 
                : Color.FromArgb("#FF9E9E9E") // or Default
          };

        default:
          return Colors.Transparent;
      }
    }

    return Colors.Transparent;
  }
}
