/*
 * Wraps the Java PhoneAuthProvider class and two nested Java types over JNI, so managed code can
 * start phone-number verification, build phone credentials and receive verification callbacks. For
 * an outgoing call, each argument is packed into a stackalloc JniArgumentValue array in Java
 * parameter order. The Java method is looked up by a name-plus-signature key on the type's static
 * _members and invoked. Temporary string references are then deleted and managed peers are kept
 * alive until the call returns. For an incoming call, Java reaches a static n_ method through a
 * delegate cached by the Get...Handler method named in the Register attribute; it rebuilds managed
 * objects from raw handles and calls the virtual managed method.
 * OnVerificationStateChangedCallbacksInvoker gives a concrete type whose two abstract members
 * forward back to Java.
 */
using System;
using Android.Runtime;
using Android.OS;
using Android.Gms.Common.Internal.SafeParcel;
using Java.Interop;

namespace Firebase.Auth
{
    /// <summary>
    /// Utility class used to construct {@code PhoneAuthCredential} instances.
    /// 
    /// <p>The PhoneAuthProvider provides methods for handling verification of phone
    /// numbers.
    /// </summary>
    [global::Android.Runtime.Register("com/google/firebase/auth/PhoneAuthProvider", DoNotGenerateAcw = true)]
    public class PhoneAuthProvider : global::Java.Lang.Object
    {
        /// <summary>
        /// A Provider Instance.
        /// </summary>
        public unsafe static global::Firebase.Auth.PhoneAuthProvider Instance
        {
            // Calls the parameterless static Java getInstance. TransferLocalRef hands the returned
            // local reference to the wrapper, which takes over releasing it. GetObject yields null
            // for a zero handle, so this getter is not guaranteed to return an instance.
            [Register("getInstance", "()Lcom/google/firebase/auth/PhoneAuthProvider;", "")]
            get {
                // The key is the Java method name, a dot, then its JNI signature; "()L...;" means
                // no parameters and a PhoneAuthProvider return value. _members resolves the static
                // method against the Java class from this key.
                const string __id = "getInstance.()Lcom/google/firebase/auth/PhoneAuthProvider;";
                // The finally block is empty because a call with no arguments has no local
                // references or peers to release.
                try {
                    var __rm = _members.StaticMethods.InvokeObjectMethod(__id, null);
                    return global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Cached delegate for the five-argument verifyPhoneNumber callback; it stays null until
        /// its Get...Handler method first runs, and is reused afterwards.
        /// </summary>
        static Delegate? cb_verifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_;
        /// <summary>
        /// Connector named as the third argument of the Register attribute on the five-argument
        /// VerifyPhoneNumber, so the runtime can find the native entry point when Java must call
        /// into a managed override.
        /// </summary>
        static Delegate GetVerifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Handler()
        {
            // The cast to _JniMarshal_PPLJLLL_V fixes the native shape: the JNI env and this
            // pointers, then an object, a long and three more objects, returning void. That
            // matches the seven parameters of the n_ method below, including timeout as a long.
            if (cb_verifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_ == null)
                cb_verifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLJLLL_V)n_VerifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_);
            return cb_verifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_;
        }

        /// <summary>
        /// Entry point from Java into managed code. Every handle is borrowed from the Java call
        /// frame, so DoNotTransfer is used and the wrappers never release them.
        /// </summary>
        static void n_VerifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_(IntPtr jnienv, IntPtr native__this, IntPtr native_phoneNumber, long timeout, IntPtr native_unit, IntPtr native_activity, IntPtr native_callbacks)
        {
            global::Firebase.Auth.PhoneAuthProvider __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? phoneNumber = Android.Runtime.JNIEnv.GetString(native_phoneNumber, JniHandleOwnership.DoNotTransfer);
            global::Java.Util.Concurrent.TimeUnit? unit = global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.TimeUnit>(native_unit, JniHandleOwnership.DoNotTransfer);
            global::Android.App.Activity? activity = global::Java.Lang.Object.GetObject<global::Android.App.Activity>(native_activity, JniHandleOwnership.DoNotTransfer);
            global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks? callbacks = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks>(native_callbacks, JniHandleOwnership.DoNotTransfer);
            // The ! operators only silence nullability warnings; a null Java argument still
            // arrives here as null. The virtual call dispatches to a managed subclass override
            // when one exists.
            __this.VerifyPhoneNumber(phoneNumber!, timeout, unit!, activity!, callbacks!);
        }

        /// <summary>
        /// Marshals a managed call to the Java verifyPhoneNumber. The timeout is a plain count read
        /// in the given unit, for example 60 with TimeUnit.SECONDS.
        /// </summary>
        [Register("verifyPhoneNumber", "(Ljava/lang/String;JLjava/util/concurrent/TimeUnit;Landroid/app/Activity;Lcom/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks;)V", "GetVerifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Handler")]
        public virtual unsafe void VerifyPhoneNumber(string phoneNumber, long timeout, global::Java.Util.Concurrent.TimeUnit unit, global::Android.App.Activity activity, global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks callbacks)
        {
            // NewString creates a JNI local reference to a Java copy of the number. It is created
            // before the try, so the finally block only deletes a reference that actually exists.
            IntPtr native_phoneNumber = JNIEnv.NewString(phoneNumber);
            const string __id = "verifyPhoneNumber.(Ljava/lang/String;JLjava/util/concurrent/TimeUnit;Landroid/app/Activity;Lcom/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks;)V";
            try {
                // Five stack slots, one per Java parameter, in signature order. They are valid
                // only for the duration of this method and need no freeing.
                JniArgumentValue* __args = stackalloc JniArgumentValue[5];
                __args[0] = new JniArgumentValue(native_phoneNumber);
                __args[1] = new JniArgumentValue(timeout);
                // A null managed object is passed as IntPtr.Zero, which Java receives as null;
                // otherwise the peer's JNI handle is passed.
                __args[2] = new JniArgumentValue((unit == null) ? IntPtr.Zero : ((global::Java.Lang.Object)unit).Handle);
                __args[3] = new JniArgumentValue((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object)activity).Handle);
                __args[4] = new JniArgumentValue((callbacks == null) ? IntPtr.Zero : ((global::Java.Lang.Object)callbacks).Handle);
                // The call goes through _members so it resolves against the Java PhoneAuthProvider
                // class. InvokeVirtualVoidMethod chooses the dispatch from the runtime type, which
                // lets a managed subclass that calls base reach the Java implementation instead of
                // itself.
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            } finally {
                // Deletes the temporary Java string even if the Java call throws, so repeated
                // calls do not pile up local references.
                JNIEnv.DeleteLocalRef(native_phoneNumber);
                // KeepAlive keeps these managed peers reachable until the JNI call has returned.
                // Without it, the garbage collector could finalize one while Java is still using
                // its handle.
                GC.KeepAlive(unit);
                GC.KeepAlive(activity);
                GC.KeepAlive(callbacks);
            }
        }

        /// <summary>
        /// Cached delegate for the six-argument verifyPhoneNumber overload, which adds a
        /// ForceResendingToken after the callbacks.
        /// </summary>
        static Delegate? cb_verifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_;
        /// <summary>
        /// Connector named by the Register attribute on the six-argument VerifyPhoneNumber. Like
        /// the five-argument connector, it builds its delegate once on first use.
        /// </summary>
        static Delegate GetVerifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_Handler()
        {
            // _JniMarshal_PPLJLLLL_V has one more object slot than the five-argument shape, for
            // the token handle.
            if (cb_verifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_ == null)
                cb_verifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLJLLLL_V)n_VerifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_);
            return cb_verifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_;
        }

        /// <summary>
        /// Same unwrapping as the five-argument entry point, plus the token handle, which is also
        /// borrowed with DoNotTransfer.
        /// </summary>
        static void n_VerifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_(IntPtr jnienv, IntPtr native__this, IntPtr native_phoneNumber, long timeout, IntPtr native_unit, IntPtr native_activity, IntPtr native_callbacks, IntPtr native_forceResendingToken)
        {
            global::Firebase.Auth.PhoneAuthProvider __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? phoneNumber = Android.Runtime.JNIEnv.GetString(native_phoneNumber, JniHandleOwnership.DoNotTransfer);
            global::Java.Util.Concurrent.TimeUnit? unit = global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.TimeUnit>(native_unit, JniHandleOwnership.DoNotTransfer);
            global::Android.App.Activity? activity = global::Java.Lang.Object.GetObject<global::Android.App.Activity>(native_activity, JniHandleOwnership.DoNotTransfer);
            global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks? callbacks = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks>(native_callbacks, JniHandleOwnership.DoNotTransfer);
            global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken? forceResendingToken = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken>(native_forceResendingToken, JniHandleOwnership.DoNotTransfer);
            // Dispatches to the six-argument virtual overload, so a managed override of that
            // overload receives the token.
            __this.VerifyPhoneNumber(phoneNumber!, timeout, unit!, activity!, callbacks!, forceResendingToken!);
        }

        /// <summary>
        /// Same marshalling as the five-argument overload, with the ForceResendingToken placed in
        /// the sixth slot. The token object is one that onCodeSent received earlier.
        /// </summary>
        [Register("verifyPhoneNumber", "(Ljava/lang/String;JLjava/util/concurrent/TimeUnit;Landroid/app/Activity;Lcom/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks;Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;)V", "GetVerifyPhoneNumber_Ljava_lang_String_JLjava_util_concurrent_TimeUnit_Landroid_app_Activity_Lcom_google_firebase_auth_PhoneAuthProvider_OnVerificationStateChangedCallbacks_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_Handler")]
        public virtual unsafe void VerifyPhoneNumber(string phoneNumber, long timeout, global::Java.Util.Concurrent.TimeUnit unit, global::Android.App.Activity activity, global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks callbacks, global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken forceResendingToken)
        {
            IntPtr native_phoneNumber = JNIEnv.NewString(phoneNumber);
            const string __id = "verifyPhoneNumber.(Ljava/lang/String;JLjava/util/concurrent/TimeUnit;Landroid/app/Activity;Lcom/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks;Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;)V";
            try {
                // Six slots in Java parameter order; the token goes last, at index 5.
                JniArgumentValue* __args = stackalloc JniArgumentValue[6];
                __args[0] = new JniArgumentValue(native_phoneNumber);
                __args[1] = new JniArgumentValue(timeout);
                __args[2] = new JniArgumentValue((unit == null) ? IntPtr.Zero : ((global::Java.Lang.Object)unit).Handle);
                __args[3] = new JniArgumentValue((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object)activity).Handle);
                __args[4] = new JniArgumentValue((callbacks == null) ? IntPtr.Zero : ((global::Java.Lang.Object)callbacks).Handle);
                // A null token is sent to Java as a null reference, the same as the other object
                // arguments.
                __args[5] = new JniArgumentValue((forceResendingToken == null) ? IntPtr.Zero : ((global::Java.Lang.Object)forceResendingToken).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            } finally {
                // Releases the phone-number string and keeps all four managed peers alive past the
                // Java call, including the token.
                JNIEnv.DeleteLocalRef(native_phoneNumber);
                GC.KeepAlive(unit);
                GC.KeepAlive(activity);
                GC.KeepAlive(callbacks);
                GC.KeepAlive(forceResendingToken);
            }
        }

        /// <summary>
        /// Static call that turns a verification ID and an SMS code into a PhoneAuthCredential.
        /// Both strings become Java local references that are deleted afterwards.
        /// </summary>
        [Register("getCredential", "(Ljava/lang/String;Ljava/lang/String;)Lcom/google/firebase/auth/PhoneAuthCredential;", "")]
        public static unsafe global::Firebase.Auth.PhoneAuthCredential GetCredential(string verificationId, string smsCode)
        {
            // Both strings are created before the try; the finally block deletes each one whether
            // the Java call returns or throws.
            IntPtr native_verificationId = JNIEnv.NewString(verificationId);
            IntPtr native_smsCode = JNIEnv.NewString(smsCode);
            const string __id = "getCredential.(Ljava/lang/String;Ljava/lang/String;)Lcom/google/firebase/auth/PhoneAuthCredential;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(native_verificationId);
                __args[1] = new JniArgumentValue(native_smsCode);
                // StaticMethods is used because getCredential is static, so no instance handle is
                // passed, only the argument array.
                var __rm = _members.StaticMethods.InvokeObjectMethod(__id, __args);
                // TransferLocalRef makes the wrapper own the returned local reference. The
                // trailing ! only asserts non-null to the compiler.
                return global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthCredential>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            } finally {
                JNIEnv.DeleteLocalRef(native_verificationId);
                JNIEnv.DeleteLocalRef(native_smsCode);
            }
        }

        /// <summary>
        /// Returns the Java provider bound to the given FirebaseAuth. A null firebaseAuth is passed
        /// to Java as a null reference.
        /// </summary>
        [Register("getInstance", "(Lcom/google/firebase/auth/FirebaseAuth;)Lcom/google/firebase/auth/PhoneAuthProvider;", "")]
        public static unsafe global::Firebase.Auth.PhoneAuthProvider GetInstance(global::Firebase.Auth.FirebaseAuth firebaseAuth)
        {
            const string __id = "getInstance.(Lcom/google/firebase/auth/FirebaseAuth;)Lcom/google/firebase/auth/PhoneAuthProvider;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((firebaseAuth == null) ? IntPtr.Zero : ((global::Java.Lang.Object)firebaseAuth).Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod(__id, __args);
                return global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            } finally {
                // Keeps the FirebaseAuth peer reachable until the static call has finished using
                // its handle.
                GC.KeepAlive(firebaseAuth);
            }
        }

        /// <summary>
        /// Static overload that takes every verification setting from one PhoneAuthOptions object
        /// instead of separate parameters. It has no connector, so it cannot be overridden from
        /// Java.
        /// </summary>
        [Register("verifyPhoneNumber", "(Lcom/google/firebase/auth/PhoneAuthOptions;)V", "")]
        public static unsafe void VerifyPhoneNumber(global::Firebase.Auth.PhoneAuthOptions phoneAuthOptions)
        {
            const string __id = "verifyPhoneNumber.(Lcom/google/firebase/auth/PhoneAuthOptions;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((phoneAuthOptions == null) ? IntPtr.Zero : ((global::Java.Lang.Object)phoneAuthOptions).Handle);
                // InvokeVoidMethod on StaticMethods calls the static Java method directly, with no
                // instance and no virtual dispatch.
                _members.StaticMethods.InvokeVoidMethod(__id, __args);
            } finally {
                GC.KeepAlive(phoneAuthOptions);
            }
        }

        /// <summary>
        /// JNI class handle for the Java PhoneAuthProvider class, taken from _members. The new
        /// modifier hides the inherited member of the same name.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Returning this type's own _members makes the inherited Java.Lang.Object machinery
        /// resolve members against com/google/firebase/auth/PhoneAuthProvider.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType let the base class tell this binding type apart from a
        /// managed subclass when it chooses between virtual and non-virtual Java calls.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        protected override global::System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// One static member table shared by every PhoneAuthProvider instance. It pairs the Java
        /// class name with this managed type, and each __id key above is resolved through it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/PhoneAuthProvider", typeof (global::Firebase.Auth.PhoneAuthProvider));

        /// <summary>
        /// Wraps an existing Java object handle. The ownership value says whether the wrapper takes
        /// over the reference or only borrows it.
        /// </summary>
        protected PhoneAuthProvider (IntPtr m, JniHandleOwnership n) : base (m, n)
        {
        }

        /// <summary>
        /// A ForceResendingToken is provided to the {@link OnVerificationStateChangedCallbacks#onCodeSent} method of {@link OnVerificationStateChangedCallbacks}. It can be used in a subsequent call to {@link #verifyPhoneNumber} if the conditions warrant sending a new SMS verification code.
        /// <p>It is assumed that this class is instantiated internally only and hence has a non-public constructor.
        /// </summary>
        [global::Android.Runtime.Register("com/google/firebase/auth/PhoneAuthProvider$ForceResendingToken", DoNotGenerateAcw = true)]
        public class ForceResendingToken : global::Android.Gms.Common.Internal.SafeParcel.AbstractSafeParcelable
        {
            /// <summary>
            /// Cached delegate for writeToParcel; it is filled on the first call to
            /// GetWriteToParcel_Landroid_os_Parcel_IHandler.
            /// </summary>
            static Delegate? cb_writeToParcel_Landroid_os_Parcel_I;
            /// <summary>
            /// Connector named by the Register attribute on WriteToParcel, so Java parceling can
            /// reach a managed override.
            /// </summary>
            static Delegate GetWriteToParcel_Landroid_os_Parcel_IHandler()
            {
                if (cb_writeToParcel_Landroid_os_Parcel_I == null)
                    cb_writeToParcel_Landroid_os_Parcel_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLI_V)n_WriteToParcel_Landroid_os_Parcel_I);
                return cb_writeToParcel_Landroid_os_Parcel_I;
            }

            /// <summary>
            /// Java-to-managed entry for writeToParcel. The Parcel handle is borrowed, and the raw
            /// int flags are cast straight to ParcelableWriteFlags without a range check.
            /// </summary>
            static void n_WriteToParcel_Landroid_os_Parcel_I(IntPtr jnienv, IntPtr native__this, IntPtr native_dest, int native_flags)
            {
                global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                global::Android.OS.Parcel? dest = global::Java.Lang.Object.GetObject<global::Android.OS.Parcel>(native_dest, JniHandleOwnership.DoNotTransfer);
                global::Android.OS.ParcelableWriteFlags flags = (global::Android.OS.ParcelableWriteFlags)native_flags;
                __this.WriteToParcel(dest!, flags);
            }

            /// <summary>
            /// Asks the Java token to write itself into the given Parcel. It overrides the
            /// AbstractSafeParcelable member so that parceling uses the Java implementation.
            /// </summary>
            [Register("writeToParcel", "(Landroid/os/Parcel;I)V", "GetWriteToParcel_Landroid_os_Parcel_IHandler")]
            public override unsafe void WriteToParcel(global::Android.OS.Parcel dest, global::Android.OS.ParcelableWriteFlags flags)
            {
                const string __id = "writeToParcel.(Landroid/os/Parcel;I)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                    __args[0] = new JniArgumentValue((dest == null) ? IntPtr.Zero : ((global::Java.Lang.Object)dest).Handle);
                    __args[1] = new JniArgumentValue((int)flags);
                    _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
                } finally {
                    // Keeps the Parcel peer reachable until Java has finished writing into it.
                    GC.KeepAlive(dest);
                }
            }

            /// <summary>
            /// JNI class handle for the nested Java class; the $ in the class name on _members
            /// marks it as an inner class of PhoneAuthProvider.
            /// </summary>
            internal static new IntPtr class_ref {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            /// <summary>
            /// Member table for the nested token class; it is separate from the outer class's
            /// table, so its keys resolve against the nested Java class.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/PhoneAuthProvider$ForceResendingToken", typeof (global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken));

            /// <summary>
            /// Reads the static CREATOR field of type Parcelable$Creator each time it is accessed.
            /// The field is what Android uses to rebuild tokens from a Parcel.
            /// </summary>
            [Register("CREATOR")]
            public static global::Android.OS.IParcelableCreator Creator {
                get {
                    return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator>(_members.StaticFields.GetObjectValue("CREATOR.Landroid/os/Parcelable$Creator;").Handle, JniHandleOwnership.TransferLocalRef)!;
                }
            }

            /// <summary>
            /// Same role as the outer class's override: members of this type resolve against the
            /// token's Java class.
            /// </summary>
            public override global::Java.Interop.JniPeerMembers JniPeerMembers {
                get {
                    return _members;
                }
            }

            protected override IntPtr ThresholdClass {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            protected override global::System.Type ThresholdType {
                get {
                    return _members.ManagedPeerType;
                }
            }

            /// <summary>
            /// Wraps an existing Java token handle; managed code exposes no public constructor for
            /// tokens.
            /// </summary>
            protected ForceResendingToken (IntPtr m, JniHandleOwnership n) : base (m, n)
            {
            }

            /// <summary>
            /// Invokes the parameterless static Java method zza and wraps what it returns. The
            /// return type is nullable, and a zero handle becomes null.
            /// </summary>
            [Register("zza", "()Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;", "")]
            public static unsafe global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken? Zza()
            {
                const string __id = "zza.()Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;";
                try {
                    var __rm = _members.StaticMethods.InvokeObjectMethod(__id, null);
                    return global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// This class can be used to get callbacks for the four possible outcomes of the {@link PhoneAuthProvider#verifyPhoneNumber} method:
        /// <lu>
        /// <li>{@link #onVerificationCompleted(PhoneAuthCredential
        /// )} This method is called in two scenarios:
        /// <br>
        /// &lt;Instant verification:&gt; In cases where the phone number is verified without the need to actually send or input an SMS verification code, a Auto Retrieval, a PhoneAuthCredential is returned in this method through which the user can be signed in directly. For more on this please see the documentation for {@link PhoneAuthProvider}#verifyPhoneNumber.
        /// <br>
        /// &lt;Auto-retrieval verification:&gt; On some devices, Google Play services can automatically detect the incoming verification SMS and perform verification without user action. This method is also called in this scenario, and a PhoneAuthCredential is returned through which the user can be signed in directly.
        /// </li>
        /// <li>{@link #onVerificationFailed(com.google.firebase.FirebaseException)} This method is called in response to an invalid verification request. This can happen, for instance, if the phone number format was invalid.</li>
        /// <li>{@link #onCodeSent(String, com.google.firebase.auth.PhoneAuthProvider.ForceResendingToken)} This method is called after the verification code has been sent by SMS to the provided phone number. At this point the user is expected to be able to retrieve the code, either manually or automatically, and enter it into your app, so that a {@link PhoneAuthCredential} can be constructed using the provided verification ID and verification code. Then, the method {@link FirebaseAuth#signInWithCredential} can be called to sign in the user.</li>
        /// <li>{@link #onCodeAutoRetrievalTimeOut(String)} This method is called in the scenario where SMS-auto-retrieval is enabled (on devices with Google Play services), and the auto-retrieval
        /// has timed out.</li>
        /// </lu>
        /// </summary>
        [Android.Runtime.Register("com/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks", DoNotGenerateAcw = true)]
        public abstract class OnVerificationStateChangedCallbacks : global::Java.Lang.Object
        {
            /// <summary>
            /// JNI class handle of the Java callbacks class that managed subclasses extend.
            /// </summary>
            internal static new IntPtr class_ref {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            public override global::Java.Interop.JniPeerMembers JniPeerMembers {
                get {
                    return _members;
                }
            }

            protected override IntPtr ThresholdClass {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            protected override global::System.Type ThresholdType {
                get {
                    return _members.ManagedPeerType;
                }
            }

            /// <summary>
            /// Member table for the abstract callbacks class. The invoker declares its own table
            /// for the same Java class.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks", typeof (global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks));

            /// <summary>
            /// Wraps an existing Java callbacks object without creating a new one.
            /// </summary>
            protected OnVerificationStateChangedCallbacks (IntPtr m, JniHandleOwnership n) : base (m, n)
            {
            }

            /// <summary>
            /// Used by a caller's subclass: creates the Java peer, unless a handle was already set
            /// by a derived constructor.
            /// </summary>
            [Register (".ctor", "()V", "")]
            public unsafe OnVerificationStateChangedCallbacks () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // The constructor key is only the JNI signature: "()V" is the no-argument Java
                // constructor.
                const string __id = "()V";

                if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                    return;

                try {
                    // StartCreateInstance allocates a Java object for the runtime type, so a
                    // managed subclass gets its own Java peer class and Java calls reach its
                    // overrides. The Java constructor has not run yet at this point.
                    var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
                    // Binds the new Java object to this managed instance before the Java
                    // constructor runs, so calls Java makes during construction already map back
                    // to this object.
                    SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                    // Runs the Java no-argument constructor on the already-bound object. This
                    // completes the two-step creation, and the order of the steps must not change.
                    _members.InstanceMethods.FinishCreateInstance (__id, this, null);
                } finally {
                }
            }

            /// <summary>
            /// Cached delegate for onCodeAutoRetrievalTimeOut, created once by its Get...Handler
            /// method.
            /// </summary>
            static Delegate? cb_onCodeAutoRetrievalTimeOut_Ljava_lang_String_;
            static Delegate GetOnCodeAutoRetrievalTimeOut_Ljava_lang_String_Handler()
            {
                if (cb_onCodeAutoRetrievalTimeOut_Ljava_lang_String_ == null)
                    cb_onCodeAutoRetrievalTimeOut_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_OnCodeAutoRetrievalTimeOut_Ljava_lang_String_);
                return cb_onCodeAutoRetrievalTimeOut_Ljava_lang_String_;
            }

            /// <summary>
            /// Entry from Java when auto-retrieval times out. The string argument is copied into a
            /// managed string from a borrowed handle.
            /// </summary>
            static void n_OnCodeAutoRetrievalTimeOut_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                string? p0 = Android.Runtime.JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
                __this.OnCodeAutoRetrievalTimeOut(p0!);
            }

            /// <summary>
            /// Default behaviour forwards the call to the Java base implementation. A subclass that
            /// overrides it replaces that default, and calling base reaches Java again.
            /// </summary>
            [Register("onCodeAutoRetrievalTimeOut", "(Ljava/lang/String;)V", "GetOnCodeAutoRetrievalTimeOut_Ljava_lang_String_Handler")]
            public virtual unsafe void OnCodeAutoRetrievalTimeOut(string p0)
            {
                // The managed string is copied into a Java local reference that the finally block
                // deletes.
                IntPtr native_p0 = JNIEnv.NewString(p0);
                const string __id = "onCodeAutoRetrievalTimeOut.(Ljava/lang/String;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_p0);
                    _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef(native_p0);
                }
            }

            /// <summary>
            /// Cached delegate for onCodeSent, whose Java method takes a string and a
            /// ForceResendingToken.
            /// </summary>
            static Delegate? cb_onCodeSent_Ljava_lang_String_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_;
            static Delegate GetOnCodeSent_Ljava_lang_String_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_Handler()
            {
                // _JniMarshal_PPLL_V is env, this and two object handles, matching the string and
                // the token.
                if (cb_onCodeSent_Ljava_lang_String_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_ == null)
                    cb_onCodeSent_Ljava_lang_String_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_V)n_OnCodeSent_Ljava_lang_String_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_);
                return cb_onCodeSent_Ljava_lang_String_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_;
            }

            /// <summary>
            /// Entry from Java after the code is sent. Both the ID string and the token handle are
            /// borrowed, and the token is wrapped so that it can later be passed to the
            /// six-argument VerifyPhoneNumber.
            /// </summary>
            static void n_OnCodeSent_Ljava_lang_String_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
            {
                global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                string? p0 = Android.Runtime.JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
                global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken? p1 = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken>(native_p1, JniHandleOwnership.DoNotTransfer);
                __this.OnCodeSent(p0!, p1!);
            }

            /// <summary>
            /// Default behaviour forwards to the Java implementation with the same string and
            /// token. A subclass override decides what happens instead.
            /// </summary>
            [Register("onCodeSent", "(Ljava/lang/String;Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;)V", "GetOnCodeSent_Ljava_lang_String_Lcom_google_firebase_auth_PhoneAuthProvider_ForceResendingToken_Handler")]
            public virtual unsafe void OnCodeSent(string p0, global::Firebase.Auth.PhoneAuthProvider.ForceResendingToken p1)
            {
                IntPtr native_p0 = JNIEnv.NewString(p0);
                const string __id = "onCodeSent.(Ljava/lang/String;Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                    __args[0] = new JniArgumentValue(native_p0);
                    // A null token is sent to Java as a null reference; otherwise its peer handle
                    // is passed.
                    __args[1] = new JniArgumentValue((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p1).Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef(native_p0);
                    // Deletes the temporary string and keeps the token peer alive until Java
                    // returns.
                    GC.KeepAlive(p1);
                }
            }

            /// <summary>
            /// Cached delegate for onVerificationCompleted, created on first use.
            /// </summary>
            static Delegate? cb_onVerificationCompleted_Lcom_google_firebase_auth_PhoneAuthCredential_;
            static Delegate GetOnVerificationCompleted_Lcom_google_firebase_auth_PhoneAuthCredential_Handler()
            {
                if (cb_onVerificationCompleted_Lcom_google_firebase_auth_PhoneAuthCredential_ == null)
                    cb_onVerificationCompleted_Lcom_google_firebase_auth_PhoneAuthCredential_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_OnVerificationCompleted_Lcom_google_firebase_auth_PhoneAuthCredential_);
                return cb_onVerificationCompleted_Lcom_google_firebase_auth_PhoneAuthCredential_;
            }

            /// <summary>
            /// Entry from Java with the finished PhoneAuthCredential, wrapped from a borrowed
            /// handle.
            /// </summary>
            static void n_OnVerificationCompleted_Lcom_google_firebase_auth_PhoneAuthCredential_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                global::Firebase.Auth.PhoneAuthCredential? p0 = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthCredential>(native_p0, JniHandleOwnership.DoNotTransfer);
                __this.OnVerificationCompleted(p0!);
            }

            /// <summary>
            /// Abstract, so every managed subclass must handle a completed verification. Java
            /// reaches the override through the connector named in the Register attribute.
            /// </summary>
            [Register("onVerificationCompleted", "(Lcom/google/firebase/auth/PhoneAuthCredential;)V", "GetOnVerificationCompleted_Lcom_google_firebase_auth_PhoneAuthCredential_Handler")]
            public abstract void OnVerificationCompleted(global::Firebase.Auth.PhoneAuthCredential p0);

            /// <summary>
            /// Cached delegate for onVerificationFailed, created on first use.
            /// </summary>
            static Delegate? cb_onVerificationFailed_Lcom_google_firebase_FirebaseException_;
            static Delegate GetOnVerificationFailed_Lcom_google_firebase_FirebaseException_Handler()
            {
                if (cb_onVerificationFailed_Lcom_google_firebase_FirebaseException_ == null)
                    cb_onVerificationFailed_Lcom_google_firebase_FirebaseException_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_OnVerificationFailed_Lcom_google_firebase_FirebaseException_);
                return cb_onVerificationFailed_Lcom_google_firebase_FirebaseException_;
            }

            /// <summary>
            /// Entry from Java with the failure, wrapped as a FirebaseException from a borrowed
            /// handle.
            /// </summary>
            static void n_OnVerificationFailed_Lcom_google_firebase_FirebaseException_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
                global::Firebase.FirebaseException? p0 = global::Java.Lang.Object.GetObject<global::Firebase.FirebaseException>(native_p0, JniHandleOwnership.DoNotTransfer);
                __this.OnVerificationFailed(p0!);
            }

            /// <summary>
            /// Abstract, so every managed subclass must handle failure; there is no Java default to
            /// fall back on.
            /// </summary>
            [Register("onVerificationFailed", "(Lcom/google/firebase/FirebaseException;)V", "GetOnVerificationFailed_Lcom_google_firebase_FirebaseException_Handler")]
            public abstract void OnVerificationFailed(global::Firebase.FirebaseException p0);
        }

        /// <summary>
        /// Registered with the same Java class name as the abstract callbacks type. It serves as a
        /// concrete managed type for Java callbacks objects that have no managed subclass.
        /// </summary>
        [global::Android.Runtime.Register("com/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks", DoNotGenerateAcw = true)]
        internal class OnVerificationStateChangedCallbacksInvoker : global::Firebase.Auth.PhoneAuthProvider.OnVerificationStateChangedCallbacks {
            /// <summary>
            /// Only wraps existing handles; it never creates a Java object.
            /// </summary>
            public OnVerificationStateChangedCallbacksInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

            /// <summary>
            /// The member table names the invoker as its managed type while pointing at the same
            /// Java class.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks", typeof (OnVerificationStateChangedCallbacksInvoker));

            public override global::Java.Interop.JniPeerMembers JniPeerMembers {
                get { return _members; }
            }

            /// <summary>
            /// Reports the invoker's own type, so the base class treats it as the binding type
            /// itself rather than a user subclass.
            /// </summary>
            protected override global::System.Type ThresholdType {
                get { return _members.ManagedPeerType; }
            }

            /// <summary>
            /// Forwards to the Java object's own onVerificationCompleted. InvokeAbstractVoidMethod
            /// always dispatches virtually, because the Java class declares the method abstract and
            /// has no base body to call.
            /// </summary>
            [Register("onVerificationCompleted", "(Lcom/google/firebase/auth/PhoneAuthCredential;)V", "GetOnVerificationCompleted_Lcom_google_firebase_auth_PhoneAuthCredential_Handler")]
            public override unsafe void OnVerificationCompleted (global::Firebase.Auth.PhoneAuthCredential p0)
            {
                const string __id = "onVerificationCompleted.(Lcom/google/firebase/auth/PhoneAuthCredential;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                    // A null credential is passed to Java as a null reference.
                    _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
                } finally {
                    GC.KeepAlive (p0);
                }
            }

            /// <summary>
            /// Forwards the failure to the Java object's own onVerificationFailed, using the same
            /// virtual dispatch as OnVerificationCompleted.
            /// </summary>
            [Register("onVerificationFailed", "(Lcom/google/firebase/FirebaseException;)V", "GetOnVerificationFailed_Lcom_google_firebase_FirebaseException_Handler")]
            public override unsafe void OnVerificationFailed (global::Firebase.FirebaseException p0)
            {
                const string __id = "onVerificationFailed.(Lcom/google/firebase/FirebaseException;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    // The exception is cast to Java.Lang.Throwable to read its JNI handle; a null
                    // exception is sent as a null reference.
                    __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
                    _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
                } finally {
                    // Keeps the exception peer reachable until the Java call has returned.
                    GC.KeepAlive (p0);
                }
            }

        }
    }
}
