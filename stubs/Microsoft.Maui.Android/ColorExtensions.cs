// Plain stand-in for MAUI's Android-only Microsoft.Maui.Platform.ColorExtensions (no Android): a MAUI colour
// as an Android one.
namespace Microsoft.Maui.Platform
{
    public static class ColorExtensions
    {
        public static Android.Graphics.Color ToPlatform (this Microsoft.Maui.Graphics.Color self) => new (self.ToInt ());
    }
}
