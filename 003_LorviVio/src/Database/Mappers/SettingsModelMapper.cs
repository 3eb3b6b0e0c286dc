/*
 * Converts app settings between the model and the V2 database record. Saving copies every value
 * straight across, while loading fills gaps: a zero timeout becomes 15, absent flags become false
 * and an absent layout becomes Compact. A row with those columns empty therefore still loads with
 * usable values.
 */
using LorviVio.Database.Models.V2;
using LorviVio.Enums;
using LorviVio.Models;

namespace LorviVio.Database.Mappers;

public class SettingsModelMapper
{
    /// <summary>
    /// Writes values without the fallbacks that FromDb applies, so a timeout of 0 is stored as 0
    /// and becomes 15 only when it is read back.
    /// </summary>
    public static SettingsModelDbV2 ToDb(SettingsModel settingsModel) => new()
    {
        Id = settingsModel.Id,
        DefaultHomeView = settingsModel.DefaultHomeView,
        ConnectionTimeoutS = settingsModel.ConnectionTimeoutS,
        BlockAllNotifications = settingsModel.BlockAllNotifications,
        AppRequiresDoubleTapActivations = settingsModel.AppRequiresDoubleTapActivations,
        WidgetRequiresDoubleTapActivations = settingsModel.WidgetRequiresDoubleTapActivations,
        CarAppRequiresDoubleTapActivations = settingsModel.CarAppRequiresDoubleTapActivations,
        SelectedLanguage = settingsModel.SelectedLanguage,
        SelectedActionStatusFrameLayout = settingsModel.SelectedActionStatusFrameLayout,
        HighContrastModeActivated = settingsModel.HighContrastModeActivated,
        TextToSpeech = settingsModel.TextToSpeech
    };

    /// <summary>
    /// Example: a row with ConnectionTimeoutS 0, HighContrastModeActivated null and
    /// SelectedActionStatusFrameLayout null loads as 15, false and Compact, while a timeout of 30
    /// loads as 30.
    /// </summary>
    public static SettingsModel FromDb(SettingsModelDbV2 settingsModelDb) => new()
    {
        Id = settingsModelDb.Id,
        DefaultHomeView = settingsModelDb.DefaultHomeView,
        ConnectionTimeoutS = settingsModelDb.ConnectionTimeoutS == 0 ? 15 : settingsModelDb.ConnectionTimeoutS,
        BlockAllNotifications = settingsModelDb.BlockAllNotifications,
        AppRequiresDoubleTapActivations = settingsModelDb.AppRequiresDoubleTapActivations.GetValueOrDefault(),
        WidgetRequiresDoubleTapActivations = settingsModelDb.WidgetRequiresDoubleTapActivations.GetValueOrDefault(),
        CarAppRequiresDoubleTapActivations = settingsModelDb.CarAppRequiresDoubleTapActivations.GetValueOrDefault(),
        SelectedLanguage = settingsModelDb.SelectedLanguage,
        SelectedActionStatusFrameLayout = settingsModelDb.SelectedActionStatusFrameLayout.GetValueOrDefault(ActionStatusFrameLayoutEnum.Compact),
        HighContrastModeActivated = settingsModelDb.HighContrastModeActivated.GetValueOrDefault(),
        TextToSpeech = settingsModelDb.TextToSpeech.GetValueOrDefault()
    };
}
