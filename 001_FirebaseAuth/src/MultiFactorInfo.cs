/*
 * Binds the Java type that describes one enrolled second factor: its display name, enrollment
 * timestamp, factor ID, user ID and a JSON form, on top of the safe-parcelable base. Each member
 * has a static callback and a lazily cached delegate, so a Java call lands on a managed subclass's
 * override; strings go back to Java as new Java strings and the timestamp as a plain long. The
 * invoker wraps Java instances that have no managed subclass. Its getters call the Java method
 * through the peer-member table and convert the result, and it also forwards writeToParcel to
 * Java.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Firebase.Auth
{
    /// <summary>
    /// Derives from the safe-parcelable base, which is why the invoker also overrides the
    /// parcel-writing member.
    /// </summary>
    [Register("com/google/firebase/auth/MultiFactorInfo", DoNotGenerateAcw = true)]
    public abstract class MultiFactorInfo : Android.Gms.Common.Internal.SafeParcel.AbstractSafeParcelable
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
        /// Keyed by the Java class name; class_ref and ThresholdClass come from this table.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/auth/MultiFactorInfo", typeof(Firebase.Auth.MultiFactorInfo));

        protected MultiFactorInfo(IntPtr m, JniHandleOwnership n) : base(m, n)
        {
        }

        static Delegate? cb_getDisplayName;

        public abstract string? DisplayName { [Register("getDisplayName", "()Ljava/lang/String;", "GetGetDisplayNameHandler")] get; }

        static Delegate GetGetDisplayNameHandler()
        {
            if (cb_getDisplayName == null)
                cb_getDisplayName = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetDisplayName);
            return cb_getDisplayName;
        }

        static IntPtr n_GetDisplayName(IntPtr jnienv, IntPtr native__this)
        {
            // NewString turns the override's name into a fresh local Java string for Java to
            // receive.
            return JNIEnv.NewString(global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactorInfo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.DisplayName);
        }

        static Delegate? cb_getEnrollmentTimestamp;

        /// <summary>
        /// Crosses JNI as a primitive long (signature J), so neither direction needs any reference
        /// conversion or cleanup.
        /// </summary>
        public abstract long EnrollmentTimestamp { [Register("getEnrollmentTimestamp", "()J", "GetGetEnrollmentTimestampHandler")] get; }

        static Delegate GetGetEnrollmentTimestampHandler()
        {
            if (cb_getEnrollmentTimestamp == null)
                cb_getEnrollmentTimestamp = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_J)n_GetEnrollmentTimestamp);
            return cb_getEnrollmentTimestamp;
        }

        static long n_GetEnrollmentTimestamp(IntPtr jnienv, IntPtr native__this)
        {
            // Passes the primitive straight through; the only conversion is finding the managed
            // peer.
            return global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactorInfo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.EnrollmentTimestamp;
        }

        static Delegate? cb_getFactorId;

        /// <summary>
        /// Same Java name and signature as the assertion's factor ID getter, but bound on a
        /// different Java class, so this class keeps its own cache field and connector.
        /// </summary>
        public abstract string? FactorId { [Register("getFactorId", "()Ljava/lang/String;", "GetGetFactorIdHandler")] get; }

        static Delegate GetGetFactorIdHandler()
        {
            if (cb_getFactorId == null)
                cb_getFactorId = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetFactorId);
            return cb_getFactorId;
        }

        static IntPtr n_GetFactorId(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactorInfo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.FactorId);
        }

        static Delegate? cb_getUid;

        public abstract string? Uid { [Register("getUid", "()Ljava/lang/String;", "GetGetUidHandler")] get; }

        static Delegate GetGetUidHandler()
        {
            if (cb_getUid == null)
                cb_getUid = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetUid);
            return cb_getUid;
        }

        static IntPtr n_GetUid(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactorInfo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.Uid);
        }

        static Delegate? cb_toJson;

        [Register("toJson", "()Lorg/json/JSONObject;", "GetToJsonHandler")]
        public abstract global::Org.Json.JSONObject? ToJson();

        static Delegate GetToJsonHandler()
        {
            if (cb_toJson == null)
                cb_toJson = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_ToJson);
            return cb_toJson;
        }

        /// <summary>
        /// The JSON object from the override goes back to Java as a new local reference.
        /// </summary>
        static IntPtr n_ToJson(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactorInfo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.ToJson());
        }
    }

    [global::Android.Runtime.Register("com/google/firebase/auth/MultiFactorInfo", DoNotGenerateAcw=true)]
    internal class MultiFactorInfoInvoker : MultiFactorInfo
    {
        /// <summary>
        /// Separate table keyed to the invoker type; every Java call below uses it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/auth/MultiFactorInfo", typeof(MultiFactorInfoInvoker));

        public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

        protected override global::System.Type ThresholdType => _members.ManagedPeerType;

        public MultiFactorInfoInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override unsafe string? DisplayName
        {
            [global::Android.Runtime.Register("getDisplayName", "()Ljava/lang/String;", "GetGetDisplayNameHandler")]
            get
            {
                const string __id = "getDisplayName.()Ljava/lang/String;";
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[0];
                    var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
                    // Copies the returned Java string into .NET and frees the local reference.
                    return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        public override unsafe long EnrollmentTimestamp
        {
            [global::Android.Runtime.Register("getEnrollmentTimestamp", "()J", "GetGetEnrollmentTimestampHandler")]
            get
            {
                const string __id = "getEnrollmentTimestamp.()J";
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[0];
                    // The Int64 variant returns the value itself, so there is no handle to wrap or
                    // release.
                    var __rm = _members.InstanceMethods.InvokeAbstractInt64Method(__id, this, null);
                    return __rm;
                }
                finally
                {
                }
            }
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
                    // Same copy-and-free string conversion as DisplayName.
                    return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        public override unsafe string? Uid
        {
            [global::Android.Runtime.Register("getUid", "()Ljava/lang/String;", "GetGetUidHandler")]
            get
            {
                const string __id = "getUid.()Ljava/lang/String;";
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[0];
                    var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
                    // Same copy-and-free string conversion as DisplayName.
                    return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        [global::Android.Runtime.Register("toJson", "()Lorg/json/JSONObject;", "GetToJsonHandler")]
        public override unsafe global::Org.Json.JSONObject? ToJson()
        {
            const string __id = "toJson.()Lorg/json/JSONObject;";
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[0];
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
                // The JSONObject wrapper takes ownership of the returned local reference.
                return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Overrides the parcelable base's writeToParcel, so a Java instance without a managed
        /// subclass writes itself through its own Java code.
        /// </summary>
        [global::Android.Runtime.Register("writeToParcel", "(Landroid/os/Parcel;I)V", "GetWriteToParcel_Landroid_os_Parcel_IHandler")]
        public override unsafe void WriteToParcel(global::Android.OS.Parcel? m, global::Android.OS.ParcelableWriteFlags n)
        {
            const string __id = "writeToParcel.(Landroid/os/Parcel;I)V";
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((m == null) ? IntPtr.Zero : ((global::Java.Lang.Object)m).Handle);
                // The flags enum is cast to int because the JNI signature declares the second
                // parameter as I.
                __args[1] = new JniArgumentValue((int)n);
                _members.InstanceMethods.InvokeAbstractVoidMethod(__id, this, __args);
            }
            finally
            {
                // Keeps the parcel wrapper reachable until Java returns, so its handle stays valid
                // during the write.
                GC.KeepAlive(m);
            }
        }
    }
}
