// Plain stand-in for Mono.Android's Android.Net.Uri (no Android): a URI kept as its text.
using Android.Runtime;

namespace Android.Net
{
    [Register ("android/net/Uri", DoNotGenerateAcw = true)]
    public abstract class Uri : Java.Lang.Object
    {
        readonly string text;

        protected Uri (string text) => this.text = text;

        public static Uri Parse (string? uriString) => new StringUri (uriString ?? "");

        public override string ToString () => text;

        sealed class StringUri : Uri
        {
            public StringUri (string text) : base (text)
            {
            }
        }
    }
}
