/*
 * Gets a photo from the gallery or the camera through the MAUI media picker, and stores a shrunk
 * copy of a chosen photo in the app's data folder. TakePhoto returns null when no photo can be
 * taken, so callers must check the result before passing it to CompressAndStoreImage, which
 * returns the path of the new file.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using LorviVio.Interfaces;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Services
{
    class ImageService : IImageService
    {
        ICustomToastService _toastService;
        IPermissionService _permissionService;
        IAlertService _alertService;

        public ImageService(
            ICustomToastService toastService,
            IPermissionService permissionService,
            IAlertService alertService)
        {
            _toastService = toastService;
            _permissionService = permissionService;
            _alertService = alertService;
        }
        public async Task<Microsoft.Maui.Storage.FileResult> SelectImageFromGallery()
        {
            return await MediaPicker.Default.PickPhotoAsync(new MediaPickerOptions {Title = LanguageResource.PleaseSelectImage});
        }

        public async Task<Microsoft.Maui.Storage.FileResult> TakePhoto()
        {
            // Devices that can't capture get a long toast and a null result before any permission
            // is requested.
            if (!MediaPicker.Default.IsCaptureSupported)
            {
                _toastService.Long(LanguageResource.NotSupported);
                return null;
            }

            var cameraPermissionStatus = await Permissions.RequestAsync<Permissions.Camera>();

            // Limited counts as enough access; any other status falls through to the alert.
            if (cameraPermissionStatus == PermissionStatus.Granted ||
                cameraPermissionStatus == PermissionStatus.Limited)
            {
                return await MediaPicker.Default.CapturePhotoAsync();
            }

            // The alert is awaited, so the settings page opens only after the user dismisses it.
            await _alertService.DisplayAlert(
                LanguageResource.CameraPermissionPopupTitle,
                LanguageResource.CameraPermissionPopupBody,
                LanguageResource.Ok);
            _permissionService.ShowAppDetailSettings();
            return null;
        }

        public async Task<string> CompressAndStoreImage(Microsoft.Maui.Storage.FileResult imageResult, string storageSubFolder)
        {
            string fileExtension = System.IO.Path.GetExtension(imageResult.FullPath);

            // Downsize keeps the aspect ratio and caps the longer side at 800, so 4000x3000
            // becomes 800x600; true disposes the full-size image.
            var image = Microsoft.Maui.Graphics.Platform.PlatformImage
                .FromStream(await imageResult.OpenReadAsync()).Downsize(800, true);

            var storageFolder = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), storageSubFolder);
            System.IO.Directory.CreateDirectory(storageFolder);

            // A new GUID name on each call means repeated saves of the same photo never overwrite
            // each other.
            var newFilePath = System.IO.Path.Combine(storageFolder, $"{Guid.NewGuid()}{fileExtension}");
            using (var fileStream = System.IO.File.Create(newFilePath))
            {
                await image.SaveAsync(fileStream, Microsoft.Maui.Graphics.ImageFormat.Png, quality: 0.9f);
            }

            return newFilePath;
        }
    }
}
