// Plain stand-in for Mono.Android's Java.Lang.Exception (no Android): a Java exception's managed peer.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register ("java/lang/Exception", DoNotGenerateAcw = true)]
    public class Exception : Throwable
    {
        public Exception (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }
    }
}
