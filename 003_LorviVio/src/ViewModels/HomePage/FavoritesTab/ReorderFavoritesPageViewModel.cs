/*
 * Loads the user's favorite activations on a background task and lets the user reorder them by
 * drag and drop. Initialize reads the settings first, because GetFavorites reads them while
 * building each item. It then hands the list and the layout template to the main thread, and only
 * then clears the loading flag. Each drop renumbers and saves every favorite in its new order. It
 * also sets a flag so that OnDisappearing publishes one FavoritesUpdatedEvent when the page goes
 * away.
 */
using BoilerplateGenerator;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Utilities.Extensions;
using Prism.AppModel;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Syncfusion.Maui.DataSource.Extensions;
using Syncfusion.Maui.ListView;

namespace LorviVio.ViewModels.HomePage.FavoritesTab;

internal class ReorderFavoritesPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    private readonly IDatabaseService _database;
    private readonly ITaskManager _taskManager;
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// Starts true in the constructor and is cleared only after the favorites and template are in
    /// place, so the view can show a loading state until then.
    /// </summary>
    [PrismProperty] private bool _isInitializing;
    [PrismProperty] private ObservableCollection<ActivationModel> _favorites;
    
    private SettingsModel _settings;
    [PrismProperty] private ActionStatusFrameLayoutEnum _actionStatusFrameLayoutSetting;
    [PrismProperty] private ControlTemplate _actionStatusFrameLayoutControlTemplate;

    /// <summary>
    /// Set on any drop, even when Favorites is still null. Read once in OnDisappearing to decide
    /// whether other listeners need to reload.
    /// </summary>
    private bool _changeMade;

    public ReorderFavoritesPageViewModel(IDatabaseService database, ITaskManager taskManager, IEventAggregator eventAggregator)
    {
        _database = database;
        _taskManager = taskManager;
        _eventAggregator = eventAggregator;

        _isInitializing = true;
        // Gives the bound template a non-null value before Initialize replaces it with one from
        // the application resources.
        _actionStatusFrameLayoutControlTemplate = new ControlTemplate();
    }

    public bool IsInitializing
    {
        get => _isInitializing;
        set => SetProperty(ref _isInitializing, value);
    }

    public ObservableCollection<ActivationModel> Favorites
    {
        get => _favorites;
        set => SetProperty(ref _favorites, value);
    }

    public ActionStatusFrameLayoutEnum ActionStatusFrameLayoutSetting
    {
        get => _actionStatusFrameLayoutSetting;
        set => SetProperty(ref _actionStatusFrameLayoutSetting, value);
    }

    public ControlTemplate ActionStatusFrameLayoutControlTemplate
    {
        get => _actionStatusFrameLayoutControlTemplate;
        set => SetProperty(ref _actionStatusFrameLayoutControlTemplate, value);
    }
    
    public void Initialize(INavigationParameters parameters)
    {
        // Fire-and-forget: Initialize returns at once, and any exception inside the task is not
        // observed here.
        _ = Task.Run(async () =>
        {
            _settings = await _database.GetSettingsAsync();
            List<ActivationModel> favourites = await GetFavorites();

            // Bound properties are set inside InvokeOnMainThread, because the work above runs on a
            // thread-pool thread.
            _taskManager.InvokeOnMainThread(() =>
            {
                Favorites = new ObservableCollection<ActivationModel>(favourites);
                ActionStatusFrameLayoutSetting = _settings.SelectedActionStatusFrameLayout;
  
                // Only Compact maps to the compact resource; every other enum value falls back to
                // the comfortable layout.
                ActionStatusFrameLayoutControlTemplate = ActionStatusFrameLayoutSetting == ActionStatusFrameLayoutEnum.Compact 
                    ? (ControlTemplate)Application.Current.Resources["ActionStatusFrameCompactLayout"]
                    : (ControlTemplate)Application.Current.Resources["ActionStatusFrameComfortableLayout"];
                
                IsInitializing = false;
            });
        });
    }
    
    public void OnAppearing()
    {
    }

    public void OnDisappearing()
    {
       if (_changeMade) _eventAggregator.GetEvent<FavoritesUpdatedEvent>().Publish();
    }

    /// <summary>
    /// async void handler, so the caller does not await the database writes and any exception is
    /// not returned to it.
    /// </summary>
    [PrismCommand]
    private async void FavoritesDraggedCommandHandler(ItemDraggingEventArgs draggedItem)
    {
        if (draggedItem?.DataItem is not ActivationModel)
        {
            return;
        }
        
        switch (draggedItem.Action)
        {
            // Only a drop does work; the DragStarted and Dragging cases below fall through with no
            // effect.
            case DragAction.Drop:
                _changeMade = true;
                int index = 0;
                if (Favorites != null)
                {
                    // The copy is sorted by FavoriteIndex before MoveTo gets the drag's old and
                    // new indexes, so those indexes apply to the stored order rather than to
                    // whatever order the collection holds.
                    var list = new List<ActivationModel>(Favorites)
                        .OrderBy(x => x.FavoriteIndex).ToList();

                    list.MoveTo(draggedItem.OldIndex, draggedItem.NewIndex);

                    // Rewrites every index as a contiguous run from zero and saves each item one
                    // after another. For example, with three items, the loop writes 0, 1 and 2 in
                    // the list's new order.
                    foreach (ActivationModel item in list)
                    {
                        item.FavoriteIndex = index++;
                        await _database.UpdateActivationAsync(item);
                    }
                }

                // The widget refresh is requested only on Android, and the service is resolved
                // from the container at the time of the drop.
                if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    ContainerLocator.Container.Resolve<IWidgetUpdateService>().SendWidgetUpdateRequest();
                }
                
                break;

            case DragAction.DragStarted:
                break;
            case DragAction.Dragging:
                break;
        }
    }

    private async Task<List<ActivationModel>> GetFavorites()
    {
       return (await _database.GetFavoriteActivationsAsync()).Reorder(true)
           .Select(actionStatusModel =>
           {
               // Falls back to false when settings have not been loaded.
               actionStatusModel.HighContrastModeActivated = _settings?.HighContrastModeActivated ?? false;
               
               // Only door and gate status items get a new icon. The mapper is given the IO state
               // description, the type and the current icon.
               if (actionStatusModel.Type is GsmActionTypeEnum.DoorStatus or GsmActionTypeEnum.GateStatus)
               {
                   actionStatusModel.IconUri = GsmGateStatusImageMapper.Map(actionStatusModel.IoStateDescription, actionStatusModel.Type, actionStatusModel.IconUri);
               }
               
               return actionStatusModel;
           }).ToList();
    }

    private DelegateCommand<ItemDraggingEventArgs> _FavoritesDraggedCommand;
    public DelegateCommand<ItemDraggingEventArgs> FavoritesDraggedCommand => _FavoritesDraggedCommand ??= new DelegateCommand<ItemDraggingEventArgs>(FavoritesDraggedCommandHandler);
}
