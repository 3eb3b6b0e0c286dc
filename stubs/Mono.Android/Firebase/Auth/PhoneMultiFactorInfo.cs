// Plain stand-in for the Firebase Auth binding's Firebase.Auth.PhoneMultiFactorInfo (a Java peer; no
// Android): only the peer type is used. In the real binding it derives from MultiFactorInfo, which lives
// in 001_FirebaseAuth itself and so cannot be a base here; a plain peer is all the callers need.
using System;
using Android.Runtime;

namespace Firebase.Auth
{
    [Register ("com/google/firebase/auth/PhoneMultiFactorInfo", DoNotGenerateAcw = true)]
    public class PhoneMultiFactorInfo : Java.Lang.Object
    {
        protected PhoneMultiFactorInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
