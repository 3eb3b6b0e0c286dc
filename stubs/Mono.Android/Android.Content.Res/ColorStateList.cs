// Plain stand-in for Mono.Android's Android.Content.Res.ColorStateList (no Android): one colour for every
// state.
using Android.Runtime;

namespace Android.Content.Res
{
    [Register ("android/content/res/ColorStateList", DoNotGenerateAcw = true)]
    public class ColorStateList : Java.Lang.Object
    {
        ColorStateList (Android.Graphics.Color color) => DefaultColor = color;

        public Android.Graphics.Color DefaultColor { get; }

        public static ColorStateList ValueOf (Android.Graphics.Color color) => new (color);
    }
}
