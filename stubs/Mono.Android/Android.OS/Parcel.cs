// Plain stand-in for Mono.Android's Android.OS.Parcel (no Android): only the peer type is used.
using System;
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/Parcel", DoNotGenerateAcw = true)]
    public sealed class Parcel : Java.Lang.Object
    {
        internal Parcel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
