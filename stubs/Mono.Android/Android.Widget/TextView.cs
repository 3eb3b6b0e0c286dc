// Plain stand-in for Mono.Android's Android.Widget.TextView and ImageView (no Android): native views whose
// text size and tint the app's handlers set.
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    [Register ("android/widget/TextView", DoNotGenerateAcw = true)]
    public class TextView : Android.Views.View
    {
        public ComplexUnitType TextSizeUnit { get; private set; }

        public float TextSize { get; private set; }

        public void SetTextSize ([GeneratedEnum] ComplexUnitType unit, float size)
        {
            TextSizeUnit = unit;
            TextSize = size;
        }
    }

    [Register ("android/widget/ImageView", DoNotGenerateAcw = true)]
    public class ImageView : Android.Views.View
    {
        public Android.Graphics.Color? ColorFilter { get; private set; }

        public void SetColorFilter (Android.Graphics.Color color) => ColorFilter = color;
    }
}
