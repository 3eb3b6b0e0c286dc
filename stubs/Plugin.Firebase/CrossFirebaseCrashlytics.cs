// Stands in for Plugin.Firebase.Crashlytics (package Plugin.Firebase): breadcrumb log, custom keys, user id and
// non-fatal exception reports. A report is what Crashlytics would send; it is written to the host console.
using System.Text;

namespace Plugin.Firebase.Crashlytics;

public interface IFirebaseCrashlytics
{
    void SetCrashlyticsCollectionEnabled(bool enabled);
    void Log(string message);
    void RecordException(Exception exception);
    void SendUnsentReports();
    void SetCustomKey(string key, string value);
    void SetUserId(string userId);
}

public static class CrossFirebaseCrashlytics
{
    public static IFirebaseCrashlytics Current { get; } = new FirebaseCrashlytics();

    sealed class FirebaseCrashlytics : IFirebaseCrashlytics
    {
        // Crashlytics keeps the latest breadcrumbs with a report, not all of them.
        const int KeptLogLines = 64;

        readonly object _gate = new();
        readonly Queue<string> _log = new();
        readonly Dictionary<string, string> _keys = new();
        readonly List<string> _unsent = new();
        string _userId;
        bool _collectionEnabled = true;

        public void SetCrashlyticsCollectionEnabled(bool enabled)
        {
            lock (_gate)
                _collectionEnabled = enabled;
        }

        public void Log(string message)
        {
            lock (_gate)
            {
                _log.Enqueue(message);
                if (_log.Count > KeptLogLines)
                    _log.Dequeue();
            }
        }

        public void SetCustomKey(string key, string value)
        {
            lock (_gate)
                _keys[key] = value;
        }

        public void SetUserId(string userId)
        {
            lock (_gate)
                _userId = userId;
        }

        /// <summary>Keeps a non-fatal report; with collection enabled it is sent at once, else on SendUnsentReports.</summary>
        public void RecordException(Exception exception)
        {
            lock (_gate)
            {
                var report = new StringBuilder($"[Crashlytics] non-fatal report, user {_userId ?? "(none)"}\n");
                foreach (var key in _keys)
                    report.Append($"  key {key.Key} = {key.Value}\n");
                foreach (var line in _log)
                    report.Append($"  log {line}\n");
                report.Append($"  {exception}");
                _unsent.Add(report.ToString());
                if (_collectionEnabled)
                    Send();
            }
        }

        public void SendUnsentReports()
        {
            lock (_gate)
                Send();
        }

        void Send()
        {
            foreach (var report in _unsent)
                Console.WriteLine(report);
            _unsent.Clear();
        }
    }
}
