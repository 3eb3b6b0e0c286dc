// Stands in for Plugin.GoogleClient.MAUI's GoogleClientManager and CrossGoogleClient (package
// Plugin.GoogleClient.MAUI). There is no Google account picker here: the sign-in answers with the account that
// the host setting LORVIVIO_GOOGLE_ACCOUNT names ("Name <email>", or just an email), and is cancelled when it is
// not set.
using Android.App;
using Plugin.GoogleClient.CommonTypes;
using Plugin.GoogleClient.Shared;

namespace Plugin.GoogleClient.MAUI;

public static class CrossGoogleClient
{
    public static IGoogleClientManager Current { get; } = new GoogleClientManager();
}

public class GoogleClientManager : IGoogleClientManager
{
    public static void Initialize(Activity activity, string serverClientId = null, string clientId = null, string[] scopes = null,
        int requestCode = 9637)
    {
    }

    /// <summary>
    /// The sign-in activity's result. This stand-in starts no activity (LoginAsync answers from the host setting),
    /// so no result is awaited here.
    /// </summary>
    public static void OnAuthCompleted(int requestCode, Result resultCode, Android.Content.Intent data)
    {
    }

    public Task<GoogleResponse<GoogleUser>> LoginAsync()
    {
        var account = Environment.GetEnvironmentVariable("LORVIVIO_GOOGLE_ACCOUNT")?.Trim();
        if (string.IsNullOrEmpty(account))
            return Task.FromResult(new GoogleResponse<GoogleUser>(null, GoogleActionStatus.Canceled, "Sign-in was cancelled."));

        var open = account.IndexOf('<');
        var user = open < 0
            ? new GoogleUser { Name = account, Email = account }
            : new GoogleUser { Name = account[..open].Trim(), Email = account[(open + 1)..].TrimEnd('>', ' ') };
        return Task.FromResult(new GoogleResponse<GoogleUser>(user, GoogleActionStatus.Completed, "Signed in."));
    }
}
