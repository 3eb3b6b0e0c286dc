// Plain stand-in for Mono.Android's Android.Views.InputMethods.InputMethodManager (no Android): the soft
// keyboard; hiding it is recorded.
using Android.OS;
using Android.Runtime;
using Java.Interop;

namespace Android.Views.InputMethods
{
    [Register ("android/view/inputmethod/InputMethodManager", DoNotGenerateAcw = true)]
    public sealed class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow (IBinder? windowToken, [GeneratedEnum] HideSoftInputFlags flags)
        {
            JavaCalls.Record ("android/view/inputmethod/InputMethodManager", "hideSoftInputFromWindow.(Landroid/os/IBinder;I)Z", this, windowToken, (int) flags);
            return windowToken != null;
        }
    }

    public enum HideSoftInputFlags
    {
        None = 0,
    }
}
