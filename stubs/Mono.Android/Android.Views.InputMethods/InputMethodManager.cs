// Plain stand-in for Mono.Android's Android.Views.InputMethods.InputMethodManager (no Android): the soft
// keyboard; showing it is recorded.
using Android.Runtime;
using Java.Interop;

namespace Android.Views.InputMethods
{
    [Register ("android/view/inputmethod/InputMethodManager", DoNotGenerateAcw = true)]
    public sealed class InputMethodManager : Java.Lang.Object
    {
        public bool ShowSoftInput (Android.Views.View? view, [GeneratedEnum] ShowFlags flags)
        {
            JavaCalls.Record ("android/view/inputmethod/InputMethodManager", "showSoftInput.(Landroid/view/View;I)Z", this, view, (int) flags);
            return view != null;
        }
    }

    public enum ShowFlags
    {
        Implicit = 1,
    }
}
