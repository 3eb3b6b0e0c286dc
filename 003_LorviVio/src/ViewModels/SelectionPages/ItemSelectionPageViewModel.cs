/*
 * Shows a titled list of items supplied by the caller, narrows it by search text, and returns the
 * tapped item to the previous page. Initialize reads the navigation model on a background task and
 * then sets the title, items and current selection on the main thread. Without a navigation model
 * the page keeps its default country selection title, an empty list, and IsInitializing stays
 * true.
 */
using BoilerplateGenerator;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Shiny;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace LorviVio.ViewModels.SelectionPages
{
    internal partial class ItemSelectionPageViewModel : BindableBase, IInitialize
    {
        #region Services

        private readonly INavigationService _navigationService;
        private readonly ITaskManager _taskManager;

        #endregion Services

        #region Fields

        [PrismProperty] private bool _isInitializing;
        [PrismProperty] private string _searchText;
        [PrismProperty] private ObservableCollection<SelectionItemModel> _filteredSelectableItems;
        [PrismProperty] private ObservableCollection<SelectionItemModel> _selectableItems;
        [PrismProperty] private SelectionItemModel _selectedItem;
        [PrismProperty] private string _pageTitle;

        #endregion Fields

        #region Constructors

        public ItemSelectionPageViewModel(INavigationService navigationService, ITaskManager taskManager)
        {
            _navigationService = navigationService;
            _taskManager = taskManager;

            IsInitializing = true;
            SearchText = string.Empty;
            FilteredSelectableItems = new ObservableCollection<SelectionItemModel>();
            SelectableItems = new ObservableCollection<SelectionItemModel>();
            // Assigned through the backing field, so no change notification is raised; this value
            // is only the default shown when the caller supplies no title.
            _pageTitle = LanguageResource.CountrySelectionTitle;
        }

        #endregion Constructors

        #region Initializing Events

        public void Initialize(INavigationParameters parameters)
        {
            Task.Run(() =>
            {
                if (!parameters.ContainsKey("ItemSelectionPageNavigationModel"))
                {
                    // Leaving early skips the main-thread block, so IsInitializing is never
                    // cleared on this path.
                    return;
                }

                ItemSelectionPageNavigationModel navigationModel = parameters.GetValue<ItemSelectionPageNavigationModel>("ItemSelectionPageNavigationModel");

                _taskManager.InvokeOnMainThread(() =>
                {
                    PageTitle = navigationModel.Title;
                    // A null item list becomes an empty collection; FilteredSelectableItems starts
                    // as the very same instance, so the unfiltered view needs no copy.
                    SelectableItems = new ObservableCollection<SelectionItemModel>(navigationModel.SelectableItems ?? []);
                    FilteredSelectableItems = SelectableItems;
                    SelectedItem = navigationModel.SelectedItem;

                    IsInitializing = false;
                });
            });
        }

        #endregion Initializing Events

        #region Pages Commands

        #region Item Selected Command

        [PrismCommand]
        private void ItemSelectedCommandHandler(SelectionItemModel selectedItemModel)
        {
            // The tapped item is returned in the back-navigation parameters under this key; the
            // local SelectedItem property is not changed here.
            NavigationParameters navigationParams = new()
            {
                { "ItemSelectionPageReturnNavigationModel", new ItemSelectionPageReturnNavigationModel
                {
                    SelectedItem = selectedItemModel
                } }
            };

            _navigationService.GoBackAsync(navigationParams);
        }

        #endregion Item Selected Command

        #region Search Text Changed Command

        [PrismCommand]
        private void SearchTextChangedCommandHandler()
        {
            if (SearchText.IsEmpty())
            {
                FilteredSelectableItems = SelectableItems;
            }
            else
            {
                // Filtering is a case-insensitive substring match on Name under the current
                // culture, e.g. "ger" matches both "Germany" and "Algeria"; an empty search
                // reassigns the full collection instance instead of copying it.
                FilteredSelectableItems = new ObservableCollection<SelectionItemModel>(SelectableItems.Where(x => x.Name.Contains(SearchText, StringComparison.CurrentCultureIgnoreCase)));
            }
        }

        #endregion Search Text Changed Command

        #endregion Pages Commands
    }
}
