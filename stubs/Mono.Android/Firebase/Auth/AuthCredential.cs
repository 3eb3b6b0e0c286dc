// Plain stand-in for the Firebase Auth binding's Firebase.Auth.AuthCredential (a Java peer; no Android):
// the members PhoneAuthCredential overrides, each a recorded Java call.
using System;
using Android.OS;
using Android.Runtime;
using Java.Interop;

namespace Firebase.Auth
{
    [Register ("com/google/firebase/auth/AuthCredential", DoNotGenerateAcw = true)]
    public class AuthCredential : Android.Gms.Common.Internal.SafeParcel.AbstractSafeParcelable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/AuthCredential", typeof (AuthCredential));

        public override JniPeerMembers JniPeerMembers => _members;

        protected AuthCredential (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public virtual unsafe string? Provider =>
            JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getProvider.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);

        public virtual unsafe string? SignInMethod =>
            JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getSignInMethod.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);

        public virtual unsafe AuthCredential? Zza () =>
            GetObject<AuthCredential> (_members.InstanceMethods.InvokeVirtualObjectMethod ("zza.()Lcom/google/firebase/auth/AuthCredential;", this, null).Handle, JniHandleOwnership.TransferLocalRef);

        public override unsafe void WriteToParcel (Parcel? dest, ParcelableWriteFlags flags)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue [2];
            __args [0] = new JniArgumentValue (dest == null ? IntPtr.Zero : dest.Handle);
            __args [1] = new JniArgumentValue ((int) flags);
            _members.InstanceMethods.InvokeVirtualVoidMethod ("writeToParcel.(Landroid/os/Parcel;I)V", this, __args);
        }
    }
}
