// Plain stand-in for Mono.Android's Android.Content.BroadcastReceiver (no Android): a receiver of this
// app, created and handed a broadcast by Context.SendBroadcast or a PendingIntent.
using System;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/BroadcastReceiver", DoNotGenerateAcw = true)]
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver ()
        {
        }

        protected BroadcastReceiver (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public abstract void OnReceive (Context? context, Intent? intent);
    }
}
