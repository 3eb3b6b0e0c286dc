/*
 * Gets an image as a MAUI FileResult from the gallery or the camera, then compresses and stores it
 * in a subfolder, returning a string.
 */
using Microsoft.Maui.Storage;
using System.Threading.Tasks;

namespace LorviVio.Interfaces
{
    interface IImageService
    {
        Task<FileResult> SelectImageFromGallery();
        Task<FileResult> TakePhoto();
        Task<string> CompressAndStoreImage(FileResult imageResult, string storageSubFolder);
    }
}
