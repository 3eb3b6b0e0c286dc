/*
 * Edits the name and picture of one device, looked up by the Guid the page is opened with.
 * Initialize loads the device on a background task, remembers its name and binds it on the main
 * thread. The photo, gallery and reset commands each end in UpdateImage. UpdateImage changes the
 * bound device, recomputes whether a custom picture is set, writes the image URI by the device's
 * Uuid and publishes DevicesUpdatedEvent. The name is handled separately when the page disappears.
 */
using System;
using System.Threading.Tasks;
using BoilerplateGenerator;
using LorviVio.Constants;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Utilities;
using LorviVio.Utilities.Extensions;
using Microsoft.Maui.Storage;
using Prism.AppModel;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.DeviceSettings;

/// <summary>
/// Renames a device and sets its picture. A new picture is stored at once; the name is stored when
/// the page disappears, and only when the entry holds a valid name.
/// </summary>
internal partial class CustomizeDevicePageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    #region Services

    private readonly ITaskManager _taskManager;

    private readonly IDatabaseService _databaseService;

    private readonly IImageService _imageService;

    private readonly IEventAggregator _eventAggregator;

    private readonly ILoggerService _loggerService;

    #endregion

    #region Properties

    [PrismProperty] private bool _isInitializing;

    [PrismProperty] private OperatorModel _device;

    [PrismProperty] private bool _deviceNameIsValid;

    [PrismProperty] private bool _isCustomImageSet;

    /// <summary>
    /// Name as last stored, compared in OnDisappearing so an unchanged name is not written again.
    /// </summary>
    private string _storedName;

    #endregion

    public CustomizeDevicePageViewModel(
        ITaskManager taskManager,
        IDatabaseService databaseService,
        IImageService imageService,
        IEventAggregator eventAggregator,
        ILoggerService loggerService)
    {
        _taskManager = taskManager;
        _databaseService = databaseService;
        _imageService = imageService;
        _eventAggregator = eventAggregator;
        _loggerService = loggerService;

        _isInitializing = true;
        _deviceNameIsValid = true;
    }

    public void Initialize(INavigationParameters parameters)
    {
        if (!parameters.ContainsKey(NavigationConstants.CustomizeDevicePageNavigationModel))
        {
            return;
        }

        var deviceGuid = parameters.GetValue<Guid>(NavigationConstants.CustomizeDevicePageNavigationModel);

        Task.Run(async () =>
        {
            var device = await _databaseService.GetOperatorByGuidAsync(deviceGuid);

            // An unknown Guid leaves the page in its initializing state with no device bound.
            if (device is null)
            {
                return;
            }

            _storedName = device.Name;

            _taskManager.InvokeOnMainThread(() =>
            {
                Device = device;
                IsCustomImageSet = device.HasCustomImage();
                IsInitializing = false;
            });
        });
    }

    #region Commands

    [PrismTapLockCommand]
    private async Task TakePhotoCommandHandler() => await StoreImage(await _imageService.TakePhoto());

    [PrismTapLockCommand]
    private async Task SelectFromGalleryCommandHandler() => await StoreImage(await _imageService.SelectImageFromGallery());

    /// <summary>
    /// Goes through UpdateImage like a new picture, so the default URI is stored and the
    /// custom-image flag recomputed.
    /// </summary>
    [PrismTapLockCommand]
    private async Task ResetToDefaultCommandHandler() => await UpdateImage(Device.GetDefaultImageUri());

    #endregion

    /// <summary>
    /// A cancelled pick or a refused camera gives no file, and the picture stays as it was.
    /// </summary>
    private async Task StoreImage(FileResult image)
    {
        if (image is null)
        {
            return;
        }

        try
        {
            // A failure while compressing or storing is logged and UpdateImage is not reached, so
            // neither the device nor the database changes.
            await UpdateImage(await _imageService.CompressAndStoreImage(image, FileConstants.DeviceImageFolder));
        }
        catch (Exception ex)
        {
            _loggerService.LogException(ex.Message, ex);
        }
    }

    private async Task UpdateImage(string imageUri)
    {
        if (Device is null)
        {
            return;
        }

        // The bound model is changed before the database so the picture shows at once;
        // HasCustomImage is then read from the new URI.
        Device.ImageUri = imageUri;
        IsCustomImageSet = Device.HasCustomImage();

        await _databaseService.UpdateOperatorImageAsync(Device.Uuid, imageUri);
        _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
    }

    public void OnAppearing()
    {
    }

    public void OnDisappearing()
    {
        // For example, with stored name Gate, a valid entry of Garage gives a write; an entry of
        // Gate, or an invalid entry, gives none.
        if (Device is null || !DeviceNameIsValid || Device.Name == _storedName)
        {
            return;
        }

        var device = Device;
        // Updated before the write so leaving the page again without edits does nothing.
        _storedName = device.Name;

        // The name is written before the page goes, so the settings menu it returns to reloads it.
        AsyncHelper.RunSync(() => _databaseService.UpdateOperatorNameAsync(device.Uuid, device.Name));
        Task.Run(() => _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish());
    }
}
