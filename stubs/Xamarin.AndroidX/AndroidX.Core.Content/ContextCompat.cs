// Plain stand-in for Xamarin.AndroidX.Core's AndroidX.Core.Content.ContextCompat (no Android): asks the
// context whether a permission is granted.
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    [Register ("androidx/core/content/ContextCompat", DoNotGenerateAcw = true)]
    public class ContextCompat : Java.Lang.Object
    {
        public static Permission CheckSelfPermission (Context context, string permission) => context.CheckSelfPermission (permission);
    }
}
