/*
 * Writes and reads whole files below a fixed folder inside the app's documents directory, with an
 * optional relative subfolder. Both methods build the path the same way, so a file written with a
 * given name and relative path is read back with the same pair. Write errors are logged and yield
 * null. Read errors are logged and rethrown, and a missing file reads as null.
 */
using Android.Content;
using Android.App;
using LorviVio.Interfaces;

namespace LorviVio.Services.FileStorageService;

public class FileStorageService : IFileStorageService
{
   private string _rootPath;

   private const string _appFolder = "DranoNoRemote";

   /// <summary>
   /// Files live under the app's documents folder in the DranoNoRemote subfolder.
   /// </summary>
   private ILoggerService _loggerService;

   public FileStorageService(ILoggerService loggerService)
   {
      _loggerService = loggerService;

      var rootPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
      _rootPath = rootPath + $"/{_appFolder}";
   }

   public async Task<string> WriteFile(string fileName, MemoryStream stream, string relativePath = "")
   {
      try
      {

         // A relative path without a leading slash gets one, so "logs" and "/logs" both resolve to
         // the same folder under the root.
         if (!string.IsNullOrEmpty(relativePath) && relativePath[0] != '/')
         {
            relativePath = "/" + relativePath;
         }

         var root = new Java.IO.File(_rootPath + relativePath);
         // Mkdirs creates every missing level, so nested relative paths work on first write.
         root.Mkdirs();
         var file = new Java.IO.File(root, fileName);

         // An existing file is deleted first, so the write replaces it.
         if (file.Exists())
            file.Delete();

         using var outputStream = new Java.IO.FileOutputStream(file);
         await outputStream.WriteAsync(stream.ToArray());
         outputStream.Flush();
         outputStream.Close();

         // Returns the full path of the written file for the caller to keep.
         return file.Path;

      }
      catch (Exception ex)
      {
         _loggerService.LogException("FileStorageService.WriteFile", ex);
         return null;
      }
   }

   public async Task<byte[]?> ReadFile(string fileName, string relativePath = "")
   {
      try
      {
         if (!string.IsNullOrEmpty(relativePath) && relativePath[0] != '/')
         {
            relativePath = "/" + relativePath;
         }

         var root = new Java.IO.File(_rootPath + relativePath);
         var file = new Java.IO.File(root, fileName);

         if (!file.Exists())
            return null;

         // The buffer is sized to the file's length and filled by a single ReadAsync call.
         byte[] fileContent = new byte[file.Length()];

         using var inputStream = new Java.IO.FileInputStream(file);
         await inputStream.ReadAsync(fileContent);
         inputStream.Close();

         return fileContent;

      }
      catch (Exception ex)
      {
         _loggerService.LogException("FileStorageService.ReadFile", ex);
         throw;
      }
   }
}
