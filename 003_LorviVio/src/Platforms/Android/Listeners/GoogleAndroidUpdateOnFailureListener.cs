/*
 * Shows any failure reported to this Google Play Tasks failure listener as a long toast that
 * carries the exception's message.
 */
using Android.Gms.Tasks;
using Android.Widget;
using Microsoft.Maui.ApplicationModel;
using Exception = Java.Lang.Exception;

namespace LorviVio.Platforms.Android.Listeners;

public class GoogleAndroidUpdateOnFailureListener : Java.Lang.Object, IOnFailureListener
{
    public void OnFailure(Exception exception)
    {
        Toast.MakeText(Platform.AppContext, exception.Message, ToastLength.Long)?.Show();
    }
}
