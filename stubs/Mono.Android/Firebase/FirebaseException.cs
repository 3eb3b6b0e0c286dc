// Plain stand-in for the Firebase binding's Firebase.FirebaseException (a Java peer; no Android):
// only the peer type is used.
using System;
using Android.Runtime;

namespace Firebase
{
    [Register ("com/google/firebase/FirebaseException", DoNotGenerateAcw = true)]
    public class FirebaseException : Java.Lang.Throwable
    {
        protected FirebaseException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
