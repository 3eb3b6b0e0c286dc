/*
 * Lets the user choose which device actions to add to favorites, or which current favorites to
 * keep, using each action's State as its selection flag (Success means selected, Idle means not).
 * Initialize reads the navigation model, then loads settings and actions on a background task. It
 * publishes the list, counts and layout template on the main thread. The tap, select-all and
 * search handlers work on the cached _deviceActions list and on the FilteredDeviceActions copy
 * shown on screen; both hold the same ActivationModel objects, so a state change made through one
 * is seen in the other. Done saves through the activation service, publishes FavoritesUpdatedEvent
 * and navigates back.
 */
using Prism.Navigation;
using Prism.Mvvm;
using Prism.Commands;
using Syncfusion.Maui.ListView;
using LorviVio.Database;
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using Syncfusion.Maui.Popup;
using System.Threading.Tasks;
using LorviVio.Enums;
using System.Linq;
using LorviVio.Resources.LanguageResources;
using System.Collections.ObjectModel;
using LorviVio.Models;
using LorviVio.Services;
using System;
using Prism.Events;
using LorviVio.Events;
using LorviVio.Mappers;
using LorviVio.Models.Navigation;
using LorviVio.Interfaces;
using BoilerplateGenerator;

namespace LorviVio.ViewModels.AddRemoveFavorites;

internal partial class AddRemoveFavoritePageViewModel : BindableBase, IInitialize
{
    #region Fields

    private IDatabaseService database;
    private ITaskManager taskManager;
    private ICustomToastService toastService;
    private INavigationService navigationService;
    private IEventAggregator eventAggregator;
    private IActivationService activationService;

    #endregion

    #region Constructors

    public AddRemoveFavoritePageViewModel(
        IDatabaseService database,
        ITaskManager taskManager,
        ICustomToastService toastService, 
        INavigationService navigationService,
        IEventAggregator eventAggregator,
        IActivationService activationService)
    {
        this.database           = database;
        this.taskManager        = taskManager;
        this.toastService       = toastService;
        this.navigationService  = navigationService;
        this.eventAggregator    = eventAggregator;
        this.activationService  = activationService;
        
        // IsInitializing starts true and is cleared only at the end of the main-thread block in
        // Initialize, so anything bound to it stays in its loading state until the actions and
        // layout are set.
        IsInitializing     = true;
        PageHelpText       = "";
        SearchText         = "";
    }

    #endregion
    
    #region Public methods

    public void Initialize(INavigationParameters                     parameters)
    {
        // If the navigation model key is absent or its value is null, nothing loads and
        // IsInitializing stays true.
        if (parameters.ContainsKey("AddRemoveFavoritePageNavigationModel"))
        {
            var navigationParameters = parameters.GetValue<AddRemoveFavoritePageNavigationModel>("AddRemoveFavoritePageNavigationModel");
            if (navigationParameters is null)
                return;

            _pageMode = navigationParameters.Mode;

            // The task is discarded rather than awaited, so an exception thrown inside it is not
            // observed by this method.
            _ = Task.Run(async () =>
            {
                var settings = await database.GetSettingsAsync();
                _settings = settings;

                List<ActivationModel>? deviceActions = null;

                // Get the appropriate list of device actions filtered with the parameters of the corresponding mode
                switch (_pageMode)
                {
                    // Add mode offers only actions that are not yet favorites, and all of them
                    // start unselected.
                    case AddRemoveFavoritePageModeEnum.AddFavorites:
                        deviceActions = await activationService.GetActivations(navigationParameters.DeviceGuid.Value);
                        deviceActions = deviceActions.Where(x => x.Favorite == false).ToList();

                        SelectedActionCount = 0;
                        PageHelpText        = LanguageResource.SelectedActionsWillBeAddedToFavorites;
                        break;

                    // Remove mode starts every current favorite as selected (State Success), and
                    // the user deselects the ones to drop. For example, 5 favorites give
                    // SelectedActionCount 5 and IsAllSelected true.
                    case AddRemoveFavoritePageModeEnum.RemoveFavorites:
                        deviceActions = await activationService.GetFavorites();
                        deviceActions = deviceActions.Select(action =>
                        {
                            action.State = ActionFrameState.Success;
                            return action;
                        }).ToList();

                        SelectedActionCount = deviceActions.Count;
                        IsAllSelected       = true;
                        PageHelpText        = LanguageResource.UnselectedActionsWillBeRemovedFromFavorites;
                        break;
                }

                // Gate and door status actions get an icon derived from their IO state description
                // and type; other action types keep their IconUri.
                deviceActions = deviceActions?.Select(action =>
                {
                    if (action.Type == GsmActionTypeEnum.GateStatus ||
                        action.Type == GsmActionTypeEnum.DoorStatus)
                    {
                        action.IconUri = GsmGateStatusImageMapper.Map(action.IoStateDescription, action.Type, action.IconUri);
                    }
                    
                    return action;
                }).ToList();

                // Set device actions property
                taskManager.InvokeOnMainThread(() =>
                {
                    NoDeviceActions = deviceActions == null || deviceActions.Count == 0;
                    if (deviceActions != null)
                    {
                        _deviceActions          = deviceActions;
                        FilteredDeviceActions   = new ObservableCollection<ActivationModel>(deviceActions);
                        // This recount replaces the count set in the switch and is based on the
                        // Favorite flag, not on State; in add mode the list holds only
                        // non-favorites, so it gives 0.
                        SelectedActionCount     = deviceActions.Count(x => x.Favorite);
                    }
                    
                    // _settings was assigned earlier on the same task, before this block was
                    // queued. The layout enum picks which application resource key supplies the
                    // control template.
                    ActionStatusFrameLayoutSetting          = _settings!.SelectedActionStatusFrameLayout;
                    ActionStatusFrameLayoutControlTemplate  = ActionStatusFrameLayoutSetting == ActionStatusFrameLayoutEnum.Compact
                        ? (ControlTemplate)Application.Current!.Resources["ActionStatusFrameCompactLayout"]
                        : (ControlTemplate)Application.Current!.Resources["ActionStatusFrameComfortableLayout"];

                    IsInitializing = false;
                });
            });
        }
    }

    #endregion

    #region Commands

    [PrismCommand]
    private async void ActionTappedCommandHandler(ItemTappedEventArgs tappedItem)
    {
        var action = tappedItem.DataItem as ActivationModel;
        if (action is null)
            return;

        // A tap toggles an action between Idle and Success and moves the count by one; any other
        // state is left unchanged. IsAllSelected becomes true only when the count equals the size
        // of the full cached list, for example 3 of 3.
        taskManager.InvokeOnMainThread(() =>
        {
            switch (action.State)
            {
                case ActionFrameState.Idle:
                    action.State = ActionFrameState.Success;
                    SelectedActionCount++;
                    break;

                case ActionFrameState.Success:
                    action.State = ActionFrameState.Idle;
                    SelectedActionCount--;
                    break;
            }
            
            if (_deviceActions != null)
                IsAllSelected = _selectedActionCount == _deviceActions.Count;
        });
    }

    [PrismCommand]
    private async void DoneTappedCommandHandler()
    {
        // There is nothing to save until loading has filled the cache.
        if (_deviceActions == null)
            return;

        switch (_pageMode)
        {
            case AddRemoveFavoritePageModeEnum.AddFavorites:
                // In add mode with an empty list, saving is skipped but the handler still
                // publishes and navigates back. With actions present but none selected, it shows a
                // toast and stays on the page.
                if (_noDeviceActions != true)
                {
                    if (_selectedActionCount == 0)
                    {
                        toastService.Short(LanguageResource.NoActionsSelected);
                        return;
                    }
                    
                    await activationService.AddFavorites(_deviceActions
                        .Where(x => x.State == ActionFrameState.Success)
                        .ToList());
                }
                break;
                
            case AddRemoveFavoritePageModeEnum.RemoveFavorites:
                // Remove mode removes the deselected (Idle) actions, and the selected ones stay
                // favorites.
                await activationService.RemoveFavorites(_deviceActions
                    .Where(x => x.State == ActionFrameState.Idle)
                    .ToList());
                break;
        }
        
        // This is published in every mode once any save has completed, so listeners see the
        // updated favorites before the page closes.
        eventAggregator.GetEvent<FavoritesUpdatedEvent>().Publish();

        taskManager.InvokeOnMainThread(() =>
        {
            navigationService.GoBackAsync();
        });
    }

    [PrismCommand]
    private void SelectAllCommandHandler()
    {
        if (_deviceActions == null)
            return;

        // Select-all clears the search and rebuilds the visible list from the full cache, so it
        // acts on every action, including those hidden by an earlier filter.
        SearchText = "";
        if (IsAllSelected)
        {
            FilteredDeviceActions = new ObservableCollection<ActivationModel>(_deviceActions.Select(action =>
            {
                action.State = ActionFrameState.Idle;
                return action;
            }));
            
            IsAllSelected       = false;
            SelectedActionCount = 0;
        }
        else
        {
            FilteredDeviceActions = new ObservableCollection<ActivationModel>(_deviceActions.Select(action =>
            {
                action.State = ActionFrameState.Success;
                return action;
            }));
            
            IsAllSelected       = true;
            SelectedActionCount = _deviceActions.Count;
        }
    }

    [PrismCommand]
    private void SearchTextChangedCommandHandler()
    {
        // An empty search shows all cached actions. Otherwise string.Contains filters by name,
        // which is ordinal and case-sensitive, so "gate" does not match "Gate". Because the
        // filtered list shares the same objects, selections survive changes to the search text.
        if (string.IsNullOrEmpty(SearchText))
        {
            FilteredDeviceActions = new ObservableCollection<ActivationModel>(_deviceActions ?? new List<ActivationModel>());
            return;
        }
        
        FilteredDeviceActions = new ObservableCollection<ActivationModel>(_deviceActions
            ?.Where(action => action.Name.Contains(SearchText)) ?? Array.Empty<ActivationModel>());
    }
    
    #endregion
    
    #region -- Private helpers --

    /// <summary>
    /// PrismProperty fields back the PascalCase bindable properties used above; the handlers write
    /// through those properties, while some reads use the fields directly.
    /// </summary>
    [PrismProperty]
    private bool _isInitializing;
    
    [PrismProperty]
    private int _selectedActionCount;
    
    [PrismProperty]
    private bool _noDeviceActions;

    [PrismProperty]
    private ObservableCollection<ActivationModel> _filteredDeviceActions;

    [PrismProperty] 
    private bool _isAllSelected;
    
    [PrismProperty]
    private string _pageHelpText;
    
    private SettingsModel? _settings;
    
    [PrismProperty]
    private string _searchText;

    /// <summary>
    /// Full unfiltered list from the last load; it stays null until Initialize's main-thread block
    /// runs with a non-null list.
    /// </summary>
    private List<ActivationModel>? _deviceActions;
    private AddRemoveFavoritePageModeEnum _pageMode;

    [PrismProperty]
    private ActionStatusFrameLayoutEnum _actionStatusFrameLayoutSetting;
    
    [PrismProperty]
    private ControlTemplate _actionStatusFrameLayoutControlTemplate;

    #endregion
}
