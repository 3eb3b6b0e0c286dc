/*
 * Builds the settings menu for one device and routes each entry to its editing page. Initialize
 * loads the device on a background task, using the Guid the page was opened with. It builds the
 * menu items from the device and sets the title and items on the main thread. Every command reads
 * the cached device, so it must have loaded before a tap works. OnNavigatedTo reloads the device
 * when the user comes back, so the title follows a rename made on the customise page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using LorviVio.Constants;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.DeviceSettings;

/// <summary>
/// The settings menu of one device, opened from either device detail page with the device's Guid.
/// Admins are listed only when the device allows it; notifications only for Ultra (GSM) devices.
/// </summary>
internal partial class DeviceSettingsPageViewModel : BindableBase, IInitialize, INavigationAware
{
    #region Services

    private readonly ITaskManager _taskManager;

    private readonly INavigationService _navigationService;

    private readonly IDatabaseService _databaseService;

    #endregion

    #region Properties

    [PrismProperty] private bool _isInitializing;

    [PrismProperty] private string _pageTitle;

    [PrismProperty] private ObservableCollection<SettingsMenuItemModel> _settingsMenuItems;

    /// <summary>
    /// Cached device, set by Initialize and refreshed by OnNavigatedTo; the menu and all commands
    /// read from it.
    /// </summary>
    private OperatorModel _device;

    #endregion

    public DeviceSettingsPageViewModel(
        ITaskManager taskManager,
        INavigationService navigationService,
        IDatabaseService databaseService)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _databaseService = databaseService;

        _isInitializing = true;
        _settingsMenuItems = [];
    }

    public void Initialize(INavigationParameters parameters)
    {
        if (!parameters.ContainsKey(NavigationConstants.DeviceSettingsPageNavigationModel))
        {
            return;
        }

        var deviceGuid = parameters.GetValue<Guid>(NavigationConstants.DeviceSettingsPageNavigationModel);

        Task.Run(async () =>
        {
            var device = await _databaseService.GetOperatorByGuidAsync(deviceGuid);

            if (device is null)
            {
                return;
            }

            _device = device;
            // The list is built off the main thread, and only the finished collection is bound,
            // replacing the empty one from the constructor.
            var menuItems = GenerateSettingsItems();

            _taskManager.InvokeOnMainThread(() =>
            {
                PageTitle = device.Name;
                SettingsMenuItems = new ObservableCollection<SettingsMenuItemModel>(menuItems);
                IsInitializing = false;
            });
        });
    }

    /// <summary>
    /// Only a parameterless return navigation reloads the device, so a new name shows in the title.
    /// </summary>
    public void OnNavigatedTo(INavigationParameters parameters)
    {
        // The first navigation carries the device Guid and is handled by Initialize. A return from
        // a child page arrives with no parameters and takes the reload path. Before the first load
        // has set the device, there is no Uuid to reload.
        if (parameters.Any() || _device is null)
        {
            return;
        }

        Task.Run(async () =>
        {
            var device = await _databaseService.GetOperatorByGuidAsync(_device.Uuid);

            if (device is null)
            {
                return;
            }

            _device = device;
            // Only the title is refreshed; the menu stays as built, and its entries depend on
            // admin rights and product type rather than on the name.
            _taskManager.InvokeOnMainThread(() => PageTitle = device.Name);
        });
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    #region Commands

    [PrismTapLockCommand]
    private async Task CustomizeDeviceTappedCommandHandler()
    {
        // The customise page takes just the Uuid and loads the device itself.
        var parameters = new NavigationParameters
        {
            { NavigationConstants.CustomizeDevicePageNavigationModel, _device.Uuid }
        };

        await _navigationService.NavigateAsync(NavigationConstants.CustomizeDevicePage, parameters);
    }

    /// <summary>
    /// The action is picked on the selection page, which passes it on to the customise page of the
    /// device's kind.
    /// </summary>
    [PrismTapLockCommand]
    private async Task CustomizeActionsTappedCommandHandler()
    {
        var parameters = new NavigationParameters
        {
            {
                NavigationConstants.ActionStatusSelectionNavigationModel, new ActionStatusSelectionNavigationModel
                {
                    DeviceGuid = _device.Uuid,
                    PageMode = ActionStatusSelectionPageModeEnum.PassOnSelection,
                    IsSingleSelect = true,
                    PassOnSelectionTargetUri = _device.ProductType == ProductsEnum.GSM
                        ? NavigationConstants.UltraCustomizeActionPage
                        : NavigationConstants.CustomizeActionPage
                }
            }
        };

        await _navigationService.NavigateAsync(NavigationConstants.ActionStatusSelectionPage, parameters);
    }

    [PrismTapLockCommand]
    private async Task DevicesAdminsTappedCommandHandler()
    {
        var parameters = new NavigationParameters
        {
            { NavigationConstants.ViewDevicePageNavigationModel, new ViewAdminsPageNavigationModel { Device = _device } }
        };

        await _navigationService.NavigateAsync(NavigationConstants.DevicesAdminsPage, parameters);
    }

    [PrismTapLockCommand]
    private async Task UltraDeviceNotificationsTappedCommandHandler()
    {
        var parameters = new NavigationParameters
        {
            { NavigationConstants.UltraDeviceNotificationsNavigationModel, _device.Uuid }
        };

        await _navigationService.NavigateAsync(NavigationConstants.UltraDeviceNotificationsPage, parameters);
    }

    #endregion

    /// <summary>
    /// Always two entries, customise device and customise actions, then admins when the device
    /// allows viewing them, then notifications for GSM devices. For example, a GSM device whose
    /// admins may be viewed gets four entries in that order, and a non-GSM one without that right
    /// gets two.
    /// </summary>
    private List<SettingsMenuItemModel> GenerateSettingsItems()
    {
        var menuItems = new List<SettingsMenuItemModel>
        {
            new SettingsMenuItemModel
            {
                Title = LanguageResource.CustomiseDeviceTitle,
                Description = "",
                Icon = MaterialOutlinedIcons.Devices,
                IsNewSetting = false,
                SearchTags = [],
                OnTappedCommand = CustomizeDeviceTappedCommand,
                AutomationID = $"{LanguageResource.CustomiseDeviceTitle}Frm".Replace(" ", "")
            },
            new SettingsMenuItemModel
            {
                Title = LanguageResource.CustomiseActionsTitle,
                Description = "",
                Icon = MaterialOutlinedIcons.TouchApp,
                IsNewSetting = false,
                SearchTags = [],
                OnTappedCommand = CustomizeActionsTappedCommand,
                AutomationID = $"{LanguageResource.CustomiseActionsTitle}Frm".Replace(" ", "")
            }
        };

        if (_device.AllowedToViewAdmins)
        {
            menuItems.Add(new SettingsMenuItemModel
            {
                Title = LanguageResource.DevicesAdmins,
                Description = "",
                Icon = MaterialOutlinedIcons.ManageAccounts,
                IsNewSetting = false,
                SearchTags = [],
                OnTappedCommand = DevicesAdminsTappedCommand,
                AutomationID = $"{LanguageResource.DevicesAdmins}Frm".Replace(" ", "")
            });
        }

        if (_device.ProductType == ProductsEnum.GSM)
        {
            menuItems.Add(new SettingsMenuItemModel
            {
                Title = LanguageResource.NotificationsTitle,
                Description = "",
                Icon = MaterialOutlinedIcons.Notifications,
                IsNewSetting = false,
                SearchTags = [],
                OnTappedCommand = UltraDeviceNotificationsTappedCommand,
                AutomationID = $"{LanguageResource.NotificationsTitle}Frm".Replace(" ", "")
            });
        }

        return menuItems;
    }
}
