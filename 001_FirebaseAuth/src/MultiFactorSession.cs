/*
 * Binds the Java multi-factor session type, which declares no members beyond what the
 * safe-parcelable base provides. The abstract class only sets up the class handle and the
 * peer-member table. The invoker wraps Java instances and forwards writeToParcel to the Java
 * object, passing the parcel as a handle and the flags as an int.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Firebase.Auth
{
    [Register("com/google/firebase/auth/MultiFactorSession", DoNotGenerateAcw = true)]
    public abstract class MultiFactorSession : Android.Gms.Common.Internal.SafeParcel.AbstractSafeParcelable
    {
        internal static IntPtr class_ref
        {
            get => _members.JniPeerType.PeerReference.Handle;
        }

        public override JniPeerMembers JniPeerMembers => _members;

        protected override IntPtr ThresholdClass
        {
            get => _members.JniPeerType.PeerReference.Handle;
        }

        protected override Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Keyed by the Java class name; the invoker uses a separate table keyed to its own type.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/auth/MultiFactorSession", typeof(Firebase.Auth.MultiFactorSession));

        protected MultiFactorSession(IntPtr m, JniHandleOwnership n) : base(m, n)
        {
        }
    }

    [global::Android.Runtime.Register("com/google/firebase/auth/MultiFactorSession", DoNotGenerateAcw=true)]
    internal class MultiFactorSessionInvoker : MultiFactorSession
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/auth/MultiFactorSession", typeof(MultiFactorSessionInvoker));

        public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

        protected override global::System.Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Passes the raw handle and ownership flag on to the base wrapper.
        /// </summary>
        public MultiFactorSessionInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        [global::Android.Runtime.Register("writeToParcel", "(Landroid/os/Parcel;I)V", "GetWriteToParcel_Landroid_os_Parcel_IHandler")]
        public override unsafe void WriteToParcel(global::Android.OS.Parcel? m, global::Android.OS.ParcelableWriteFlags n)
        {
            const string __id = "writeToParcel.(Landroid/os/Parcel;I)V";
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((m == null) ? IntPtr.Zero : ((global::Java.Lang.Object)m).Handle);
                __args[1] = new JniArgumentValue((int)n);
                // This is a void call, so no reference comes back to take over.
                _members.InstanceMethods.InvokeAbstractVoidMethod(__id, this, __args);
            }
            finally
            {
                // Holds the parcel wrapper alive until the Java call finishes, so its handle is
                // not released mid-write.
                GC.KeepAlive(m);
            }
        }
    }
}
