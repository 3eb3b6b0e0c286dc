// Plain stand-in for Xamarin.AndroidX.Core's AndroidX.Core.Graphics.Drawable.IconCompat (no Android): an
// icon given by a drawable resource id of the app.
using Android.Content;
using Android.Runtime;

namespace AndroidX.Core.Graphics.Drawable
{
    [Register ("androidx/core/graphics/drawable/IconCompat", DoNotGenerateAcw = true)]
    public class IconCompat : Java.Lang.Object
    {
        IconCompat (int resId) => ResId = resId;

        public int ResId { get; }

        public static IconCompat CreateWithResource (Context? context, int resId) => new (resId);
    }
}
