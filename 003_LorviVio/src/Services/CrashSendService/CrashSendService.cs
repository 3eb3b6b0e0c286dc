/*
 * Records unhandled and unobserved-task exceptions to a JSON file in the cache directory and sends
 * them to telemetry from SendCrashes. Crash snapshots an exception's message, stack trace, type
 * name and source, and can rebuild an exception of the same type. A stored crash is sent only
 * after one SendCrashes pass has marked it with StartUpReached, so the first pass after it is
 * recorded only flags it and a later pass sends it. After each pass the file is deleted and
 * rewritten with only the unsent entries.
 */
using System.Text.Json;
using Microsoft.Maui.Storage;
using LorviVio.Interfaces;

namespace LorviVio.Services.CrashSendService;

public class Crash
{
   public Crash()
   {

   }

   /// <summary>
   /// Each read sits inside the try so that a record is still built, with whatever fields were
   /// already set, even if reading the exception throws.
   /// </summary>
   public Crash(Exception exception)
   {
      try
      {
         Message = exception.Message;
         StackTrace = exception.StackTrace;
         ExceptionType = exception.GetType().ToString();
         Source = exception.Source;
      }
      catch (Exception)
      {

      }
   }

   public string? Message { get; init; }
   public string? StackTrace { get; init; }
   public string? ExceptionType { get; init; }
   public string? Source { get; init; }
   /// <summary>
   /// Set by the first SendCrashes pass that reads this record; only records with this flag are
   /// sent.
   /// </summary>
   public bool StartUpReached { get; set; } = false;
   public bool WasSent { get; set; } = false;
   /// <summary>
   /// Recreates an exception from the stored type name and message by reflection, returning null
   /// when the type name can't be resolved or the exception can't be built; the stack trace is not
   /// restored.
   /// </summary>
   public Exception? GetException()
   {
      try
      {
         var response = (Exception)Activator.CreateInstance(Type.GetType(ExceptionType), Message);
         response.Source = Source;
         return response;
      }
      catch (Exception)
      {

         return null;
      }
   }
}

public class CrashSendService : ICrashSendService
{
   private const string CrashLogFilename = "crashes.lorviVio";
   private IApplicationInsightsLoggingService _applicationInsightsLoggingService;
   private readonly string _logPath = FileSystem.CacheDirectory;


   public CrashSendService(IApplicationInsightsLoggingService applicationInsightsLoggingService)
   {
      try
      {
         _applicationInsightsLoggingService = applicationInsightsLoggingService;
         // The global handlers are attached for the service's lifetime, so crashes are only
         // recorded after this service has been created.
         AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
         TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

         _applicationInsightsLoggingService.AddMetaData();
      }
      catch (Exception)
      {
      }
   }

   private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
   {
      var ex = (Exception)e.ExceptionObject;
      HandleCrash(ex);
   }

   private void TaskScheduler_UnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
   {
      HandleCrash(e.Exception);
   }

   /// <summary>
   /// Appends the exception to the stored list unless a stored record has the same message, so
   /// repeated crashes with one message are kept once.
   /// </summary>
   private void HandleCrash(Exception ex)
   {
      try
      {
         // Messages containing this domain marker are not recorded.
         if (ex.Message.Contains("kCLErrorDomain"))
         {
            return;
         }

         var crashes = ReadCrashes();
         var crash = new Crash(ex);

         if (crashes.Any(crash => crash.Message == ex.Message))
         {
            return;
         }

         crashes.Add(crash);
         var serializedData = System.Text.Json.JsonSerializer.Serialize(crashes);
         // The whole list is rewritten each time; any failure is swallowed so the handler itself
         // never throws.
         File.WriteAllText(Path.Combine(_logPath, CrashLogFilename), serializedData);
      }
      catch (Exception) { }
   }

   /// <summary>
   /// Example: a crash recorded during one run has StartUpReached false, so the next call only sets
   /// the flag and writes it back; the call after that sends it, marks it sent, and leaves it out
   /// of the rewritten file.
   /// </summary>
   public async Task SendCrashes()
   {
      try
      {
         var crashes = ReadCrashes();
         if (crashes.Count > 0)
         {
            foreach (var crash in crashes)
            {
               if (crash != null && crash.StartUpReached && !crash.WasSent)
               {
                  await _applicationInsightsLoggingService.TrackCrash(crash);
                  crash.WasSent = true;
               }
               else
               {
                  crash.StartUpReached = true;
               }
            }

            // The file is deleted first and only rewritten when unsent records remain, so a fully
            // sent list leaves no file behind.
            ResetCrashes();
            if (crashes.Any(x => x.WasSent == false))
            {
               var serializedData = JsonSerializer.Serialize(crashes.Where(x => x.WasSent == false).ToList());
               await File.WriteAllTextAsync(Path.Combine(_logPath, CrashLogFilename), serializedData);
            }
         }
      }
      catch (Exception) { }
   }

   private void ResetCrashes()
   {
      try
      {
         File.Delete(Path.Combine(_logPath, CrashLogFilename));
      }
      catch (Exception) { }
   }

   /// <summary>
   /// Returns an empty list when the file is missing, blank or unreadable.
   /// </summary>
   private List<Crash> ReadCrashes()
   {
      try
      {
         var filePath = Path.Combine(_logPath, CrashLogFilename);
         if (!File.Exists(filePath))
         {
            return new List<Crash>();
         }

         var fileContent = File.ReadAllText(filePath);
         if (string.IsNullOrWhiteSpace(fileContent))
         {
            return new List<Crash>();
         }
         return JsonSerializer.Deserialize<List<Crash>>(fileContent);
      }
      catch (Exception) { }

      return new List<Crash>();
   }
}
