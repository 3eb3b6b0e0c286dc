/*
 * Kinds of settings loading; None is first, so it is the default.
 */
namespace LorviVio.Models.Navigation;

enum SettingsLoadingType
{
    None,
    ApplyingLanguage,
    DataRemap,
    ApplyingAppearanceSettings
}
