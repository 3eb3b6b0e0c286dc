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
    public static Activity CurrentActivity { get; private set; }
    public static int AuthActivityId { get; private set; } = 9637;

    public static void Initialize(Activity activity, string serverClientId = null, string clientId = null, string[] scopes = null,
        int requestCode = 9637)
    {
        CurrentActivity = activity;
        AuthActivityId = requestCode;
    }

    /// <summary>
    /// The sign-in activity's result. This stand-in starts no activity (LoginAsync answers from the host setting),
    /// so no result is awaited here. resultCode is Android.App.Result and data Android.Content.Intent in the real
    /// plugin; typed object until the Android stand-in has those types.
    /// </summary>
    public static void OnAuthCompleted(int requestCode, object resultCode, object data)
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
