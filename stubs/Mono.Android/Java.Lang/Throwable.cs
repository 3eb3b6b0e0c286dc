// Plain stand-in for Mono.Android's Java.Lang.Throwable (no Android): a Java exception's managed peer,
// a .NET exception that holds the JNI handle.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register ("java/lang/Throwable", DoNotGenerateAcw = true)]
    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable (IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
            if (handle != IntPtr.Zero)
                JNIEnv.RegisterPeer (this);
        }

        public IntPtr Handle { get; }

        public void Dispose ()
        {
        }
    }
}
