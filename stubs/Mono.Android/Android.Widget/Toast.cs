// Plain stand-in for Mono.Android's Android.Widget.Toast (no Android): a short message on the phone's
// screen; showing it is recorded with its text and length.
using Android.Content;
using Android.Runtime;
using Java.Interop;

namespace Android.Widget
{
    [Register ("android/widget/Toast", DoNotGenerateAcw = true)]
    public class Toast : Java.Lang.Object
    {
        Toast (string? text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string? Text { get; }

        public ToastLength Duration { get; }

        public static Toast? MakeText (Context? context, string? text, [GeneratedEnum] ToastLength duration) => new (text, duration);

        public virtual void Show ()
        {
            JavaCalls.Record ("android/widget/Toast", "show.()V", this, Text, (int) Duration);
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }
}
