// Plain stand-in for Mono.Android's Android.OS.IParcelableCreator (no Android): only the peer type is
// used (the CREATOR fields), so it has no members; its Invoker wraps a creator handle coming from Java.
using System;
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/Parcelable$Creator", DoNotGenerateAcw = true)]
    public interface IParcelableCreator : IJavaObject
    {
    }

    [Register ("android/os/Parcelable$Creator", DoNotGenerateAcw = true)]
    internal sealed class IParcelableCreatorInvoker : Java.Lang.Object, IParcelableCreator
    {
        public IParcelableCreatorInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }
    }
}
