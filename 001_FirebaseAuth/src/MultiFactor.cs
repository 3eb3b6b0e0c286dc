/*
 * Binds the Java multi-factor type to .NET in both directions. The abstract class declares each
 * member together with a static n_ callback and a lazily built delegate returned by a connector
 * method, so a Java call on a managed subclass reaches that subclass's override. The Register
 * attributes tie each member to its Java name, JNI signature and connector. The internal invoker
 * class handles the other direction: it wraps a Java instance that has no managed subclass and
 * forwards each member to the Java method through its peer-member table. On the way it converts
 * arguments to JNI values and wraps the returned handles.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Firebase.Auth
{
    /// <summary>
    /// Maps this type to the Java class named here; DoNotGenerateAcw means no Java-side wrapper
    /// class is produced for this type, since the Java class already exists.
    /// </summary>
    [Register("com/google/firebase/auth/MultiFactor", DoNotGenerateAcw = true)]
    public abstract class MultiFactor : Java.Lang.Object
    {
        /// <summary>
        /// JNI reference to the Java class, read from the shared peer-member table.
        /// </summary>
        internal static IntPtr class_ref
        {
            get => _members.JniPeerType.PeerReference.Handle;
        }

        public override JniPeerMembers JniPeerMembers => _members;

        /// <summary>
        /// Paired with ThresholdType so the binding runtime can tell an instance of exactly this
        /// bound type apart from a managed subclass that overrides its members.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get => _members.JniPeerType.PeerReference.Handle;
        }

        protected override Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Peer-member table keyed by the Java class name; it resolves the class handle that
        /// class_ref and ThresholdClass read, so a wrong name here breaks those lookups.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/google/firebase/auth/MultiFactor", typeof(Firebase.Auth.MultiFactor));

        /// <summary>
        /// Wraps an existing Java reference; the ownership flag decides whether this wrapper takes
        /// over and later frees the handle or leaves it with the caller.
        /// </summary>
        protected MultiFactor(IntPtr m, JniHandleOwnership n) : base(m, n)
        {
        }

        /// <summary>
        /// Cached callback delegate for getEnrolledFactors, null until the connector is first asked
        /// for it.
        /// </summary>
        static Delegate? cb_getEnrolledFactors;

        /// <summary>
        /// The Register on the getter names the Java method, its JNI signature (no arguments,
        /// returns java.util.List) and the connector that supplies the callback for managed
        /// overrides.
        /// </summary>
        public abstract System.Collections.Generic.IList<MultiFactorInfo>? EnrolledFactors { [Register("getEnrolledFactors", "()Ljava/util/List;", "GetGetEnrolledFactorsHandler")] get; }

        /// <summary>
        /// Connector named in the Register attribute: builds the wrapped delegate on first request
        /// and returns the cached instance on later calls.
        /// </summary>
        static Delegate GetGetEnrolledFactorsHandler()
        {
            if (cb_getEnrolledFactors == null)
                cb_getEnrolledFactors = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetEnrolledFactors);
            return cb_getEnrolledFactors;
        }

        /// <summary>
        /// Runs when Java calls getEnrolledFactors on a managed subclass. It finds the managed peer
        /// without taking ownership of the caller's reference, reads the overridden property, and
        /// converts the managed list into a new local Java List reference that is handed back to
        /// Java.
        /// </summary>
        static IntPtr n_GetEnrolledFactors(IntPtr jnienv, IntPtr native__this)
        {
            return global::Android.Runtime.JavaList<Firebase.Auth.MultiFactorInfo>.ToLocalJniHandle(global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactor>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.EnrolledFactors);
        }

        static Delegate? cb_enroll_Lcom_google_firebase_auth_MultiFactorAssertion_Ljava_lang_String_;

        [Register("enroll", "(Lcom/google/firebase/auth/MultiFactorAssertion;Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;", "GetEnroll_Lcom_google_firebase_auth_MultiFactorAssertion_Ljava_lang_String_Handler")]
        public abstract global::Android.Gms.Tasks.Task? Enroll(Firebase.Auth.MultiFactorAssertion? p0, string? p1);

        /// <summary>
        /// Same lazy pattern; the cast fixes the delegate type to n_Enroll's shape: environment,
        /// instance and two reference arguments, returning a reference.
        /// </summary>
        static Delegate GetEnroll_Lcom_google_firebase_auth_MultiFactorAssertion_Ljava_lang_String_Handler()
        {
            if (cb_enroll_Lcom_google_firebase_auth_MultiFactorAssertion_Ljava_lang_String_ == null)
                cb_enroll_Lcom_google_firebase_auth_MultiFactorAssertion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_L)n_Enroll_Lcom_google_firebase_auth_MultiFactorAssertion_Ljava_lang_String_);
            return cb_enroll_Lcom_google_firebase_auth_MultiFactorAssertion_Ljava_lang_String_;
        }

        /// <summary>
        /// Unwraps both arguments before dispatch. The assertion becomes its managed wrapper and
        /// the string handle is copied into a .NET string, both with DoNotTransfer because the
        /// references belong to the Java caller. The Task result goes back as a fresh local
        /// reference.
        /// </summary>
        static IntPtr n_Enroll_Lcom_google_firebase_auth_MultiFactorAssertion_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactor>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var p0 = global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactorAssertion>(native_p0, JniHandleOwnership.DoNotTransfer);
            var p1 = Android.Runtime.JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.Enroll(p0, p1));
        }

        static Delegate? cb_getSession;

        [Register("getSession", "()Lcom/google/android/gms/tasks/Task;", "GetGetSessionHandler")]
        public abstract global::Android.Gms.Tasks.Task? GetSession();

        static Delegate GetGetSessionHandler()
        {
            if (cb_getSession == null)
                cb_getSession = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetSession);
            return cb_getSession;
        }

        static IntPtr n_GetSession(IntPtr jnienv, IntPtr native__this)
        {
            // The Task returned by the override is handed to Java as a new local reference.
            return JNIEnv.ToLocalJniHandle(global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactor>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.GetSession());
        }

        /// <summary>
        /// Java has two unenroll overloads, so each one gets its own cache field, connector name
        /// and JNI signature; the signature string is what tells them apart.
        /// </summary>
        static Delegate? cb_unenroll_Lcom_google_firebase_auth_MultiFactorInfo_;

        [Register("unenroll", "(Lcom/google/firebase/auth/MultiFactorInfo;)Lcom/google/android/gms/tasks/Task;", "GetUnenroll_Lcom_google_firebase_auth_MultiFactorInfo_Handler")]
        public abstract global::Android.Gms.Tasks.Task? Unenroll(Firebase.Auth.MultiFactorInfo? p0);

        static Delegate GetUnenroll_Lcom_google_firebase_auth_MultiFactorInfo_Handler()
        {
            if (cb_unenroll_Lcom_google_firebase_auth_MultiFactorInfo_ == null)
                cb_unenroll_Lcom_google_firebase_auth_MultiFactorInfo_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_Unenroll_Lcom_google_firebase_auth_MultiFactorInfo_);
            return cb_unenroll_Lcom_google_firebase_auth_MultiFactorInfo_;
        }

        /// <summary>
        /// Converts the info handle to its managed wrapper without taking ownership, then calls the
        /// MultiFactorInfo overload of Unenroll.
        /// </summary>
        static IntPtr n_Unenroll_Lcom_google_firebase_auth_MultiFactorInfo_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactor>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var p0 = global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactorInfo>(native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.Unenroll(p0));
        }

        static Delegate? cb_unenroll_Ljava_lang_String_;

        [Register("unenroll", "(Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;", "GetUnenroll_Ljava_lang_String_Handler")]
        public abstract global::Android.Gms.Tasks.Task? Unenroll(string? p0);

        static Delegate GetUnenroll_Ljava_lang_String_Handler()
        {
            if (cb_unenroll_Ljava_lang_String_ == null)
                cb_unenroll_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_Unenroll_Ljava_lang_String_);
            return cb_unenroll_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the Java string into a .NET string and calls the string overload.
        /// </summary>
        static IntPtr n_Unenroll_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<Firebase.Auth.MultiFactor>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var p0 = Android.Runtime.JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.Unenroll(p0));
        }
    }

    /// <summary>
    /// Concrete class used to wrap a Java instance of this abstract type when no managed subclass
    /// stands behind it; each override calls into Java instead of managed code.
    /// </summary>
    [global::Android.Runtime.Register("com/google/firebase/auth/MultiFactor", DoNotGenerateAcw=true)]
    internal class MultiFactorInvoker : MultiFactor {

        /// <summary>
        /// A separate table keyed to the invoker type, so ManagedPeerType and ThresholdType report
        /// the invoker; every Java call below goes through it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/MultiFactor", typeof (Firebase.Auth.MultiFactorInvoker));

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Takes a raw Java handle and an ownership flag and passes them on to the base wrapper.
        /// </summary>
        public MultiFactorInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }

		public override unsafe global::System.Collections.Generic.IList<global::Firebase.Auth.MultiFactorInfo>? EnrolledFactors {
			[global::Android.Runtime.Register ("getEnrolledFactors", "()Ljava/util/List;", "GetGetEnrolledFactorsHandler")]
			get {
				// The lookup key is the Java method name and JNI signature joined by a dot, and it
				// must match the Java declaration exactly.
				const string __id = "getEnrolledFactors.()Ljava/util/List;";
				try {
					global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
					// Invokes the Java method virtually on this instance, so the Java object's own
					// implementation of the abstract method runs.
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					// With TransferLocalRef, the JavaList wrapper owns the returned local
					// reference and frees it.
					return global::Android.Runtime.JavaList<global::Firebase.Auth.MultiFactorInfo>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		[global::Android.Runtime.Register ("enroll", "(Lcom/google/firebase/auth/MultiFactorAssertion;Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;", "GetEnroll_Lcom_google_firebase_auth_MultiFactorAssertion_Ljava_lang_String_Handler")]
		public override unsafe global::Android.Gms.Tasks.Task? Enroll (global::Firebase.Auth.MultiFactorAssertion? p0, string? p1)
		{
			const string __id = "enroll.(Lcom/google/firebase/auth/MultiFactorAssertion;Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;";
			// Creates a Java string for the second argument before the call; this method owns that
			// local reference and must delete it.
			var native_p1 = JNIEnv.NewString (p1);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				// A null assertion is sent as a zero handle, which Java receives as null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				// The Task wrapper takes ownership of the returned local reference.
				return global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Deleted in finally, so the Java string is released even when the call throws.
				JNIEnv.DeleteLocalRef (native_p1);
				// Keeps the assertion's managed wrapper reachable until the Java call ends, so its
				// handle cannot be released while Java is still using it.
				GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("getSession", "()Lcom/google/android/gms/tasks/Task;", "GetGetSessionHandler")]
		public override unsafe global::Android.Gms.Tasks.Task? GetSession ()
		{
			const string __id = "getSession.()Lcom/google/android/gms/tasks/Task;";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [0];
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		[global::Android.Runtime.Register ("unenroll", "(Lcom/google/firebase/auth/MultiFactorInfo;)Lcom/google/android/gms/tasks/Task;", "GetUnenroll_Lcom_google_firebase_auth_MultiFactorInfo_Handler")]
		public override unsafe global::Android.Gms.Tasks.Task? Unenroll (global::Firebase.Auth.MultiFactorInfo? p0)
		{
			const string __id = "unenroll.(Lcom/google/firebase/auth/MultiFactorInfo;)Lcom/google/android/gms/tasks/Task;";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null info becomes a zero handle; the KeepAlive in finally protects the wrapper
				// for the length of the call.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("unenroll", "(Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;", "GetUnenroll_Ljava_lang_String_Handler")]
		public override unsafe global::Android.Gms.Tasks.Task? Unenroll (string? p0)
		{
			const string __id = "unenroll.(Ljava/lang/String;)Lcom/google/android/gms/tasks/Task;";
			// Unlike the info overload, the string overload has to create a Java string here and
			// delete it afterwards.
			var native_p0 = JNIEnv.NewString (p0);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Android.Gms.Tasks.Task> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
