/*
 * Binds the Java multi-factor assertion type, which exposes a single string property, the factor
 * ID. For managed subclasses, Java's getFactorId reaches n_GetFactorId through the lazily cached
 * delegate, which reads the override and returns a new Java string. The invoker handles Java
 * instances that have no managed subclass: it calls getFactorId on the Java object and copies the
 * result into a .NET string.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Firebase.Auth
{
    [Register("com/google/firebase/auth/MultiFactorAssertion", DoNotGenerateAcw = true)]
    public abstract class MultiFactorAssertion : Java.Lang.Object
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
        /// Keyed by the Java class name; class_ref and ThresholdClass read the class handle from
        /// this table.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/auth/MultiFactorAssertion", typeof(Firebase.Auth.MultiFactorAssertion));

        protected MultiFactorAssertion(IntPtr m, JniHandleOwnership n) : base(m, n)
        {
        }

        static Delegate? cb_getFactorId;

        public abstract string? FactorId { [Register("getFactorId", "()Ljava/lang/String;", "GetGetFactorIdHandler")] get; }

        /// <summary>
        /// Builds the callback delegate once and returns the cached instance afterwards.
        /// </summary>
        static Delegate GetGetFactorIdHandler()
        {
            if (cb_getFactorId == null)
                cb_getFactorId = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetFactorId);
            return cb_getFactorId;
        }

        /// <summary>
        /// NewString turns the override's value into a local Java string reference, which Java
        /// receives as the method result.
        /// </summary>
        static IntPtr n_GetFactorId(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactorAssertion>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.FactorId);
        }

    }

    [global::Android.Runtime.Register("com/google/firebase/auth/MultiFactorAssertion", DoNotGenerateAcw=true)]
    internal class MultiFactorAssertionInvoker : MultiFactorAssertion
    {
        /// <summary>
        /// Keyed to the invoker type, so the invoker's ThresholdType reports the invoker.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/auth/MultiFactorAssertion", typeof(MultiFactorAssertionInvoker));

        public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

        protected override global::System.Type ThresholdType => _members.ManagedPeerType;

        public MultiFactorAssertionInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override unsafe string? FactorId
        {
            [global::Android.Runtime.Register("getFactorId", "()Ljava/lang/String;", "GetGetFactorIdHandler")]
            get
            {
                const string __id = "getFactorId.()Ljava/lang/String;";
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[0];
                    var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
                    // GetString copies the Java string into .NET and, because of TransferLocalRef,
                    // deletes the returned local reference.
                    return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }
    }
}
