// Stands in for Plugin.Fingerprint.Abstractions (package Plugin.Fingerprint): the service, the prompt's
// configuration and the result of a prompt.
namespace Plugin.Fingerprint.Abstractions;

public interface IFingerprint
{
    Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
    Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
}

public class AuthenticationRequestConfiguration
{
    public AuthenticationRequestConfiguration(string title, string reason)
    {
        Title = title;
        Reason = reason;
    }

    public string Title { get; }
    public string Reason { get; }
}

/// <summary>
/// Only some of Plugin.Fingerprint's statuses are here; it also has others, such as TooManyAttempts
/// and Denied.
/// </summary>
public enum FingerprintAuthenticationResultStatus
{
    Unknown,
    Succeeded,
    Failed,
    Canceled,
    NotAvailable
}

public class FingerprintAuthenticationResult
{
    public FingerprintAuthenticationResultStatus Status { get; set; }
    public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
}
