// Plain stand-in for the Firebase Auth binding's Firebase.Auth.FirebaseAuth (a Java peer; no Android):
// only the peer type is used.
using System;
using Android.Runtime;

namespace Firebase.Auth
{
    [Register ("com/google/firebase/auth/FirebaseAuth", DoNotGenerateAcw = true)]
    public class FirebaseAuth : Java.Lang.Object
    {
        protected FirebaseAuth (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
