/*
 * Lets the user edit two appearance settings, high contrast mode and the action status frame
 * layout, and saves them when the page is left. Initialize loads the stored settings in the
 * background and copies them into bindable properties on the main thread, and the layout commands
 * change only those properties. OnNavigatedFrom compares the properties with the loaded model and
 * adds a navigation parameter when the layout changed. It then writes any change to the database
 * and afterwards publishes FavoritesUpdatedEvent.
 */
using BoilerplateGenerator;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.AppSettings
{
    partial class AppearancePageViewModel : BindableBase, IInitialize, INavigationAware
    {
        #region --- Private ---

        private readonly ITaskManager _taskManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDatabaseService _databaseService;
        
        /// <summary>
        /// Set by Initialize and null until that load finishes. It is the same object that
        /// OnNavigatedFrom later changes and saves.
        /// </summary>
        private SettingsModel _settings;

        #endregion

        #region --- Properties ---

        [PrismProperty]
        private bool _isInitializing;
        
        [PrismProperty]
        private bool _isHighContrastModeEnabled;
        
        [PrismProperty]
        private ActionStatusFrameLayoutEnum _selectedActionStatusFrameLayout;

        #endregion

        #region --- Constructor ---

        public AppearancePageViewModel(ITaskManager taskManager, IEventAggregator eventAggregator,
            IDatabaseService databaseService)
        {
            _taskManager = taskManager;
            _eventAggregator = eventAggregator;
            _databaseService = databaseService;
            _isInitializing = true;
        }

        #endregion

        #region --- Overrides ---

        /// <summary>
        /// IsInitializing stays true until both stored values have been copied. The copy happens on
        /// the main thread because the properties are bound.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            Task.Run(async () =>
            {
                _settings = await _databaseService.GetSettingsAsync();

                _taskManager.InvokeOnMainThread(() =>
                {
                    IsHighContrastModeEnabled = _settings.HighContrastModeActivated;
                    SelectedActionStatusFrameLayout = _settings.SelectedActionStatusFrameLayout;
                    IsInitializing = false;
                });
            });
        }
        
        /// <summary>
        /// Changes only the in-memory selection. Nothing is saved until OnNavigatedFrom.
        /// </summary>
        [PrismCommand]
        private void CompactLayoutTappedCommandHandler()
        {
            SelectedActionStatusFrameLayout = ActionStatusFrameLayoutEnum.Compact;
        }

        [PrismCommand]
        private void ComfortableLayoutTappedCommandHandler()
        {
            SelectedActionStatusFrameLayout = ActionStatusFrameLayoutEnum.Comfortable;
        }

        #endregion

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // && binds tighter than ||, so this returns when the settings never loaded, or when
            // both values still match the stored ones. For example, if the stored values are high
            // contrast false and layout Compact and the user leaves with the same values, nothing
            // is saved and no parameter is added.
            if (_settings == null || _settings.HighContrastModeActivated == IsHighContrastModeEnabled &&
                _settings.SelectedActionStatusFrameLayout == SelectedActionStatusFrameLayout)
            {
                return;
            }

            // Only a layout change is reported to the next page, so a change to high contrast
            // alone is saved without the parameter. The parameter is added synchronously, before
            // the background save starts.
            if (_settings.SelectedActionStatusFrameLayout != SelectedActionStatusFrameLayout)
            {
                parameters.Add(
                    nameof(AppearanceSelectionPageNavigationModel),
                    new AppearanceSelectionPageNavigationModel
                    {
                        SelectedAppearanceSettingChanged = true
                    });
            }

            // OnNavigatedFrom returns without waiting for this task. The event is published only
            // after UpdateSettingsAsync has completed.
            Task.Run(async () =>
            {
                _settings.HighContrastModeActivated = IsHighContrastModeEnabled;
                _settings.SelectedActionStatusFrameLayout = SelectedActionStatusFrameLayout;

                await _databaseService.UpdateSettingsAsync(_settings);

                _eventAggregator.GetEvent<FavoritesUpdatedEvent>().Publish();
            });
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
