/*
 * Loads the stored settings in the background when the page initializes, then shows the stored
 * language and clears the loading flag on the main thread. The tap handlers only change the
 * selected language in memory. The choice takes effect when the page is left. If it differs from
 * the stored value, it is written to preferences and applied as the current culture on the main
 * thread. The change is also flagged to the next page through the navigation parameters and saved
 * to the database in the background.
 */
using System.Globalization;
using BoilerplateGenerator;
using LorviVio.Attributes;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.ViewModels.AppSettings;

internal partial class LanguageSelectionPageViewModel : BindableBase, IInitialize, INavigationAware, INavigatedAware
{
    readonly ITaskManager _taskManager;
    readonly IDatabaseService _databaseService;

    /// <summary>
    /// Stays null until the background load in Initialize finishes; OnNavigatedFrom treats null as
    /// nothing to commit.
    /// </summary>
    SettingsModel? _settings;

    [PrismProperty]
    bool _isInitializing;

    [PrismProperty]
    LanguageTranslationEnum _selectedLanguage;

    public LanguageSelectionPageViewModel(ITaskManager taskManager, IDatabaseService databaseService)
    {
        _taskManager = taskManager;
        _databaseService = databaseService;
        // Starts true so the view can show a loading state until Initialize clears it.
        _isInitializing = true;
    }

    public void Initialize(INavigationParameters parameters)
    {
        // Not awaited, so Initialize returns before the settings arrive.
        Task.Run(async () =>
        {
            _settings = await _databaseService.GetSettingsAsync();

            // The bound properties are set on the main thread because the view observes them.
            _taskManager.InvokeOnMainThread(() =>
            {
                SelectedLanguage = _settings.SelectedLanguage;
                IsInitializing = false;
            });
        });
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
        // Leaving before the load finishes, or without changing the language, skips the preference
        // writes, the culture change and the change flag.
        if (_settings is null || _settings.SelectedLanguage == SelectedLanguage)
            return;

        _settings.SelectedLanguage = SelectedLanguage;

        // The tag attribute on the enum value gives the IETF tag from which the CultureInfo is
        // built.
        string tag = AttributeGetter.GetLanguageTagAttribute(SelectedLanguage);
        CultureInfo selectedCultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag(tag);

        // Both the culture's tag and the enum's integer value are stored.
        Preferences.Set("SelectedLanguageTag", selectedCultureInfo.IetfLanguageTag);
        Preferences.Set("SelectedLanguage", (int)SelectedLanguage);

        _taskManager.InvokeOnMainThread(() => LanguageHelpers.SetCultureInfo(selectedCultureInfo));

        LanguageSelectionPageNavigationModel navigationParameters = new ()
        {
            SelectedLanguageChanged = true
        };
        // Stored under the model's type name so the page navigated to can find the flag and react
        // to the change.
        parameters.Add(nameof(LanguageSelectionPageNavigationModel), navigationParameters);

        // Update Settings on DB
        Task.Run(async () =>
        {
            // Not awaited, so navigation continues before the save completes.
            await _databaseService.UpdateSettingsAsync(_settings);
        });
    }

    public void OnNavigatedTo(INavigationParameters parameters)
    { }

    [PrismCommand]
    void EnglishTappedCommandHandler()
    {
        SelectedLanguage = LanguageTranslationEnum.English;
    }

    [PrismCommand]
    void SpanishMexicoTappedCommandHandler()
    {
        SelectedLanguage = LanguageTranslationEnum.SpanishMexico;
    }

    [PrismCommand]
    void FrenchTappedCommandHandler()
    {
        SelectedLanguage = LanguageTranslationEnum.French;
    }

    [PrismCommand]
    void PortugueseTappedCommandHandler()
    {
        SelectedLanguage = LanguageTranslationEnum.Portuguese;
    }

}
