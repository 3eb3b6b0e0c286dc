// Plain stand-in for Mono.Android's Android.App.PendingIntent (no Android): an intent handed to the system
// to be sent later (a widget tap, a notification action). Send() does what the system does with it: a
// broadcast goes to the app's receiver, a service start to the app's service, an activity start is recorded.
using System;
using Android.Content;
using Android.Runtime;
using Java.Interop;

namespace Android.App
{
    [Register ("android/app/PendingIntent", DoNotGenerateAcw = true)]
    public sealed class PendingIntent : Java.Lang.Object
    {
        readonly Context context;
        readonly char kind;

        PendingIntent (Context context, Intent intent, char kind)
        {
            this.context = context;
            this.kind = kind;
            Intent = intent;
        }

        public Intent Intent { get; }

        public static PendingIntent GetBroadcast (Context? context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new (context!, intent, 'b');

        public static PendingIntent GetService (Context? context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new (context!, intent, 's');

        public static PendingIntent GetActivity (Context? context, int requestCode, Intent? intent, [GeneratedEnum] PendingIntentFlags flags) => new (context!, intent!, 'a');

        public void Send ()
        {
            JavaCalls.Record ("android/app/PendingIntent", "send.()V", this, Intent);
            switch (kind) {
            case 'b': context.SendBroadcast (Intent); break;
            case 's': context.StartService (Intent); break;
            default: context.StartActivity (Intent); break;
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        Immutable = 67108864,
    }
}
