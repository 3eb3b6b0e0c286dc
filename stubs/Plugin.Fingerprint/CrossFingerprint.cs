// Stands in for Plugin.Fingerprint.CrossFingerprint (package Plugin.Fingerprint). The device's sensor is the
// host: AuthenticateAsync puts its prompt in PendingPrompt, the host screen shows it, and the answer given there
// (Answer(true) accept, Answer(false) reject) is the result. LORVIVIO_FINGERPRINT=none means no finger is
// enrolled, so the sensor is not available.
using Android.App;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint;

public static class CrossFingerprint
{
    static readonly object Gate = new();
    static TaskCompletionSource<FingerprintAuthenticationResult> _answer;

    public static IFingerprint Current { get; } = new HostFingerprint();

    /// <summary>Whether the sensor has an enrolled finger.</summary>
    public static bool SensorEnrolled { get; set; } = Environment.GetEnvironmentVariable("LORVIVIO_FINGERPRINT") != "none";

    /// <summary>The prompt waiting for the host's answer, or null.</summary>
    public static AuthenticationRequestConfiguration PendingPrompt { get; private set; }

    /// <summary>The activity the platform prompt would be shown over; the host screen needs none.</summary>
    public static Func<Activity> ActivityResolver { get; private set; }

    public static void SetCurrentActivityResolver(Func<Activity> resolver) => ActivityResolver = resolver;

    /// <summary>The host's answer to the pending prompt; false when none is pending.</summary>
    public static bool Answer(bool accept) =>
        Complete(null, accept ? FingerprintAuthenticationResultStatus.Succeeded : FingerprintAuthenticationResultStatus.Failed);

    static bool Complete(TaskCompletionSource<FingerprintAuthenticationResult> expected, FingerprintAuthenticationResultStatus status)
    {
        TaskCompletionSource<FingerprintAuthenticationResult> answer;
        lock (Gate)
        {
            answer = _answer;
            if (answer == null || (expected != null && expected != answer))
                return false;
            _answer = null;
            PendingPrompt = null;
        }
        answer.TrySetResult(new FingerprintAuthenticationResult { Status = status });
        return true;
    }

    sealed class HostFingerprint : IFingerprint
    {
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(SensorEnrolled);

        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig,
            CancellationToken cancellationToken = default)
        {
            if (!SensorEnrolled)
                return new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable };

            // A new prompt replaces one still open, which ends as cancelled.
            var answer = new TaskCompletionSource<FingerprintAuthenticationResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            TaskCompletionSource<FingerprintAuthenticationResult> previous;
            lock (Gate)
            {
                previous = _answer;
                _answer = answer;
                PendingPrompt = authRequestConfig;
            }
            previous?.TrySetResult(new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.Canceled });
            using (cancellationToken.Register(() => Complete(answer, FingerprintAuthenticationResultStatus.Canceled)))
                return await answer.Task;
        }
    }
}
