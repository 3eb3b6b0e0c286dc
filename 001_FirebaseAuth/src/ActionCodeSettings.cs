using System;
using Android.Runtime;
using Java.Interop;

namespace Firebase.Auth {
	[global::Android.Runtime.Register ("com/google/firebase/auth/ActionCodeSettings", DoNotGenerateAcw=true)]
	public partial class ActionCodeSettings : global::Android.Gms.Common.Internal.SafeParcel.AbstractSafeParcelable
	{
		static Delegate? cb_getAndroidInstallApp;
		static Delegate? cb_getAndroidMinimumVersion;
		static Delegate? cb_getAndroidPackageName;
		static Delegate? cb_getIOSBundle;
		static Delegate? cb_getUrl;
		static Delegate? cb_canHandleCodeInApp;
		static Delegate? cb_writeToParcel_Landroid_os_Parcel_I;
		[global::Android.Runtime.Register ("CREATOR")]
		public static new global::Android.OS.IParcelableCreator? Creator {
			get {
				// CREATOR is read as a static field each time; the local reference returned is
				// handed to GetObject with TransferLocalRef, so the wrapper takes ownership and no
				// DeleteLocalRef is needed here.
				return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator> (_members.StaticFields.GetObjectValue ("CREATOR.Landroid/os/Parcelable$Creator;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType let the runtime tell whether a call comes from a
		/// managed subclass, so virtual calls dispatch to overrides instead of straight to the Java
		/// method.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer says whether this wrapper
		/// now owns the handle's reference or must leave it to the caller.
		/// </summary>
		protected ActionCodeSettings (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Handler getters are named in the Register attributes and are called by the runtime when
		/// a managed subclass overrides the member; the delegate is built once and cached in the
		/// static field.
		/// </summary>
		static Delegate GetGetAndroidInstallAppHandler ()
		{
			// Lazy creation without a lock: two threads may each build a delegate, which is
			// harmless since both wrap the same static method and one is kept.
			if (cb_getAndroidInstallApp == null)
				cb_getAndroidInstallApp = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_GetAndroidInstallApp);
			return cb_getAndroidInstallApp;
		}

		/// <summary>
		/// Called from Java into managed code. DoNotTransfer is used because the incoming this
		/// reference belongs to the JNI frame and must not be released by the wrapper.
		/// </summary>
		static bool n_GetAndroidInstallApp (IntPtr jnienv, IntPtr native__this)
		{
			global::Firebase.Auth.ActionCodeSettings __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.AndroidInstallApp;
		}

		/// <summary>
		/// Invoked virtually so a managed override of the getter is honoured when Java calls it and
		/// Java overrides are honoured when managed code calls it.
		/// </summary>
		public virtual unsafe bool AndroidInstallApp {
			[global::Android.Runtime.Register ("getAndroidInstallApp", "()Z", "GetGetAndroidInstallAppHandler")]
			get {
				const string __id = "getAndroidInstallApp.()Z";
				return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			}
		}

		static Delegate GetGetAndroidMinimumVersionHandler ()
		{
			if (cb_getAndroidMinimumVersion == null)
				cb_getAndroidMinimumVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAndroidMinimumVersion);
			return cb_getAndroidMinimumVersion;
		}

		static IntPtr n_GetAndroidMinimumVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Firebase.Auth.ActionCodeSettings __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// NewString makes a fresh local reference that is returned to Java, so Java owns it
			// after the call; a null managed string yields a zero handle.
			return JNIEnv.NewString (__this.AndroidMinimumVersion);
		}

		public virtual unsafe string? AndroidMinimumVersion {
			[global::Android.Runtime.Register ("getAndroidMinimumVersion", "()Ljava/lang/String;", "GetGetAndroidMinimumVersionHandler")]
			get {
				const string __id = "getAndroidMinimumVersion.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef makes GetString release the local reference after copying the
				// characters; a null Java string comes back as null.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetAndroidPackageNameHandler ()
		{
			if (cb_getAndroidPackageName == null)
				cb_getAndroidPackageName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAndroidPackageName);
			return cb_getAndroidPackageName;
		}

		static IntPtr n_GetAndroidPackageName (IntPtr jnienv, IntPtr native__this)
		{
			global::Firebase.Auth.ActionCodeSettings __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.AndroidPackageName);
		}

		public virtual unsafe string? AndroidPackageName {
			[global::Android.Runtime.Register ("getAndroidPackageName", "()Ljava/lang/String;", "GetGetAndroidPackageNameHandler")]
			get {
				const string __id = "getAndroidPackageName.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetIOSBundleHandler ()
		{
			if (cb_getIOSBundle == null)
				cb_getIOSBundle = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetIOSBundle);
			return cb_getIOSBundle;
		}

		static IntPtr n_GetIOSBundle (IntPtr jnienv, IntPtr native__this)
		{
			global::Firebase.Auth.ActionCodeSettings __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.IOSBundle);
		}

		public virtual unsafe string? IOSBundle {
			[global::Android.Runtime.Register ("getIOSBundle", "()Ljava/lang/String;", "GetGetIOSBundleHandler")]
			get {
				const string __id = "getIOSBundle.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetUrlHandler ()
		{
			if (cb_getUrl == null)
				cb_getUrl = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUrl);
			return cb_getUrl;
		}

		static IntPtr n_GetUrl (IntPtr jnienv, IntPtr native__this)
		{
			global::Firebase.Auth.ActionCodeSettings __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Url);
		}

		public virtual unsafe string? Url {
			[global::Android.Runtime.Register ("getUrl", "()Ljava/lang/String;", "GetGetUrlHandler")]
			get {
				const string __id = "getUrl.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetCanHandleCodeInAppHandler ()
		{
			if (cb_canHandleCodeInApp == null)
				cb_canHandleCodeInApp = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_CanHandleCodeInApp);
			return cb_canHandleCodeInApp;
		}

		static bool n_CanHandleCodeInApp (IntPtr jnienv, IntPtr native__this)
		{
			global::Firebase.Auth.ActionCodeSettings __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Unlike the other getters this is a method, not a property, matching the Java name
			// canHandleCodeInApp, which does not start with "get".
			return __this.CanHandleCodeInApp ();
		}

		[global::Android.Runtime.Register ("canHandleCodeInApp", "()Z", "GetCanHandleCodeInAppHandler")]
		public virtual unsafe bool CanHandleCodeInApp ()
		{
			const string __id = "canHandleCodeInApp.()Z";
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
		}

		/// <summary>
		/// The empty third argument means no handler: static methods cannot be overridden, so there
		/// is nothing to connect back from Java.
		/// </summary>
		[global::Android.Runtime.Register ("newBuilder", "()Lcom/google/firebase/auth/ActionCodeSettings$Builder;", "")]
		public static unsafe global::Firebase.Auth.ActionCodeSettings.Builder? NewBuilder ()
		{
			const string __id = "newBuilder.()Lcom/google/firebase/auth/ActionCodeSettings$Builder;";

			// The empty finally has no effect; it is kept only for the same shape as the methods
			// that release arguments.
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate GetWriteToParcel_Landroid_os_Parcel_IHandler ()
		{
			if (cb_writeToParcel_Landroid_os_Parcel_I == null)
				cb_writeToParcel_Landroid_os_Parcel_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_WriteToParcel_Landroid_os_Parcel_I);
			return cb_writeToParcel_Landroid_os_Parcel_I;
		}

		static void n_WriteToParcel_Landroid_os_Parcel_I (IntPtr jnienv, IntPtr native__this, IntPtr native__out, int native_flags)
		{
			// Both references arrive from Java for the length of the call only, hence
			// DoNotTransfer for this and for the parcel.
			global::Firebase.Auth.ActionCodeSettings __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.OS.Parcel? @out = global::Java.Lang.Object.GetObject<global::Android.OS.Parcel> (native__out, JniHandleOwnership.DoNotTransfer);
			// The int flags are cast straight to the enum, so a flag value unknown to the enum
			// still passes through unchanged.
			global::Android.OS.ParcelableWriteFlags flags = (global::Android.OS.ParcelableWriteFlags) native_flags;
			__this.WriteToParcel (@out, flags);
		}

		[global::Android.Runtime.Register ("writeToParcel", "(Landroid/os/Parcel;I)V", "GetWriteToParcel_Landroid_os_Parcel_IHandler")]
		public override unsafe void WriteToParcel (global::Android.OS.Parcel? p0, global::Android.OS.ParcelableWriteFlags p1)
		{
			const string __id = "writeToParcel.(Landroid/os/Parcel;I)V";

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null parcel becomes a zero handle and is passed to Java as null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((int) p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the managed parcel wrapper alive until the Java call returns, so its
				// handle cannot be collected while Java is still using it.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// These zz members are called non-virtually, so a managed subclass cannot override them
		/// and the Java body always runs.
		/// </summary>
		[global::Android.Runtime.Register ("zza", "()I", "")]
		public unsafe int Zza ()
		{
			const string __id = "zza.()I";
			return _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
		}

		[global::Android.Runtime.Register ("zza", "(I)V", "")]
		public unsafe void Zza (int p0)
		{
			const string __id = "zza.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		[global::Android.Runtime.Register ("zza", "(Ljava/lang/String;)V", "")]
		public unsafe void Zza (string? p0)
		{
			const string __id = "zza.(Ljava/lang/String;)V";
			// The local string reference is created before the try so the finally always deletes
			// it, even if the Java call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Deleting each created local reference keeps the JNI local reference table from
				// filling when this is called in a loop.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Static, so only the attribute's empty handler is given; the returned local reference is
		/// owned by the new wrapper.
		/// </summary>
		[global::Android.Runtime.Register ("zzb", "()Lcom/google/firebase/auth/ActionCodeSettings;", "")]
		public static unsafe global::Firebase.Auth.ActionCodeSettings? Zzb ()
		{
			const string __id = "zzb.()Lcom/google/firebase/auth/ActionCodeSettings;";

			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		[global::Android.Runtime.Register ("zzc", "()Ljava/lang/String;", "")]
		public unsafe string? Zzc ()
		{
			const string __id = "zzc.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.Register ("zzd", "()Ljava/lang/String;", "")]
		public unsafe string? Zzd ()
		{
			const string __id = "zzd.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[global::Android.Runtime.Register ("zze", "()Ljava/lang/String;", "")]
		public unsafe string? Zze ()
		{
			const string __id = "zze.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Resolves the Java class by its JNI name once per process; every Invoke call below looks
		/// up method IDs through this, so the string must match the Java class exactly or each call
		/// fails at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/ActionCodeSettings", typeof (ActionCodeSettings));
	}
}

namespace Firebase.Auth {
	public partial class ActionCodeSettings {
		[global::Android.Runtime.Register ("com/google/firebase/auth/ActionCodeSettings$Builder", DoNotGenerateAcw=true)]
		public partial class Builder : global::Java.Lang.Object {
			/// <summary>
			/// The Builder keeps its own handler cache, separate from the outer class, because each
			/// Java class registers its own methods.
			/// </summary>
			static Delegate? cb_getDynamicLinkDomain;
			static Delegate? cb_getHandleCodeInApp;
			static Delegate? cb_getIOSBundleId;
			static Delegate? cb_getUrl;
			static Delegate? cb_build;
			static Delegate? cb_setAndroidPackageName_Ljava_lang_String_ZLjava_lang_String_;
			static Delegate? cb_setDynamicLinkDomain_Ljava_lang_String_;
			static Delegate? cb_setHandleCodeInApp_Z;
			static Delegate? cb_setIOSBundleId_Ljava_lang_String_;
			static Delegate? cb_setUrl_Ljava_lang_String_;
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			protected Builder (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
			{
			}

			static Delegate GetGetDynamicLinkDomainHandler ()
			{
				if (cb_getDynamicLinkDomain == null)
					cb_getDynamicLinkDomain = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetDynamicLinkDomain);
				return cb_getDynamicLinkDomain;
			}

			static IntPtr n_GetDynamicLinkDomain (IntPtr jnienv, IntPtr native__this)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.DynamicLinkDomain);
			}

			public virtual unsafe string? DynamicLinkDomain {
				[global::Android.Runtime.Register ("getDynamicLinkDomain", "()Ljava/lang/String;", "GetGetDynamicLinkDomainHandler")]
				get {
					const string __id = "getDynamicLinkDomain.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			static Delegate GetGetHandleCodeInAppHandler ()
			{
				if (cb_getHandleCodeInApp == null)
					cb_getHandleCodeInApp = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_GetHandleCodeInApp);
				return cb_getHandleCodeInApp;
			}

			static bool n_GetHandleCodeInApp (IntPtr jnienv, IntPtr native__this)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return __this.HandleCodeInApp;
			}

			public virtual unsafe bool HandleCodeInApp {
				[global::Android.Runtime.Register ("getHandleCodeInApp", "()Z", "GetGetHandleCodeInAppHandler")]
				get {
					const string __id = "getHandleCodeInApp.()Z";
					return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				}
			}

			static Delegate GetGetIOSBundleIdHandler ()
			{
				if (cb_getIOSBundleId == null)
					cb_getIOSBundleId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetIOSBundleId);
				return cb_getIOSBundleId;
			}

			static IntPtr n_GetIOSBundleId (IntPtr jnienv, IntPtr native__this)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.IOSBundleId);
			}

			public virtual unsafe string? IOSBundleId {
				[global::Android.Runtime.Register ("getIOSBundleId", "()Ljava/lang/String;", "GetGetIOSBundleIdHandler")]
				get {
					const string __id = "getIOSBundleId.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			static Delegate GetGetUrlHandler ()
			{
				if (cb_getUrl == null)
					cb_getUrl = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUrl);
				return cb_getUrl;
			}

			static IntPtr n_GetUrl (IntPtr jnienv, IntPtr native__this)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.Url);
			}

			public virtual unsafe string? Url {
				[global::Android.Runtime.Register ("getUrl", "()Ljava/lang/String;", "GetGetUrlHandler")]
				get {
					const string __id = "getUrl.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			static Delegate GetBuildHandler ()
			{
				if (cb_build == null)
					cb_build = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Build);
				return cb_build;
			}

			static IntPtr n_Build (IntPtr jnienv, IntPtr native__this)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// ToLocalJniHandle gives Java a new local reference to the built object; a null
				// result is passed back as a zero handle.
				return JNIEnv.ToLocalJniHandle (__this.Build ());
			}

			/// <summary>
			/// Each call creates a new ActionCodeSettings on the Java side; the builder itself
			/// stays usable.
			/// </summary>
			[global::Android.Runtime.Register ("build", "()Lcom/google/firebase/auth/ActionCodeSettings;", "GetBuildHandler")]
			public virtual unsafe global::Firebase.Auth.ActionCodeSettings? Build ()
			{
				const string __id = "build.()Lcom/google/firebase/auth/ActionCodeSettings;";

				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate GetSetAndroidPackageName_Ljava_lang_String_ZLjava_lang_String_Handler ()
			{
				if (cb_setAndroidPackageName_Ljava_lang_String_ZLjava_lang_String_ == null)
					cb_setAndroidPackageName_Ljava_lang_String_ZLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZL_L) n_SetAndroidPackageName_Ljava_lang_String_ZLjava_lang_String_);
				return cb_setAndroidPackageName_Ljava_lang_String_ZLjava_lang_String_;
			}

			/// <summary>
			/// Both strings are copied with DoNotTransfer because the argument references belong to
			/// the Java caller, not to this callback.
			/// </summary>
			static IntPtr n_SetAndroidPackageName_Ljava_lang_String_ZLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_androidPackageName, bool installIfNotAvailable, IntPtr native_minimumVersion)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				string? androidPackageName = JNIEnv.GetString (native_androidPackageName, JniHandleOwnership.DoNotTransfer);
				string? minimumVersion = JNIEnv.GetString (native_minimumVersion, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetAndroidPackageName (androidPackageName, installIfNotAvailable, minimumVersion));
			}

			/// <summary>
			/// Sets three values in one call: the package name, whether to offer installing the
			/// app, and the minimum version; a null minimumVersion is passed to Java as null.
			/// </summary>
			[global::Android.Runtime.Register ("setAndroidPackageName", "(Ljava/lang/String;ZLjava/lang/String;)Lcom/google/firebase/auth/ActionCodeSettings$Builder;", "GetSetAndroidPackageName_Ljava_lang_String_ZLjava_lang_String_Handler")]
			public virtual unsafe global::Firebase.Auth.ActionCodeSettings.Builder? SetAndroidPackageName (string? androidPackageName, bool installIfNotAvailable, string? minimumVersion)
			{
				const string __id = "setAndroidPackageName.(Ljava/lang/String;ZLjava/lang/String;)Lcom/google/firebase/auth/ActionCodeSettings$Builder;";
				// Both strings are converted before the try, so if the second conversion throws,
				// the first local reference is not deleted by the finally.
				IntPtr native_androidPackageName = JNIEnv.NewString (androidPackageName);
				IntPtr native_minimumVersion = JNIEnv.NewString (minimumVersion);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [3];
					__args [0] = new JniArgumentValue (native_androidPackageName);
					__args [1] = new JniArgumentValue (installIfNotAvailable);
					__args [2] = new JniArgumentValue (native_minimumVersion);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					// The setters return the builder so calls can be chained; GetObject reuses the
					// existing managed wrapper when Java returns the same object.
					return global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Both argument references are released once Java has returned, whether or not
					// the call threw.
					JNIEnv.DeleteLocalRef (native_androidPackageName);
					JNIEnv.DeleteLocalRef (native_minimumVersion);
				}
			}

			static Delegate GetSetDynamicLinkDomain_Ljava_lang_String_Handler ()
			{
				if (cb_setDynamicLinkDomain_Ljava_lang_String_ == null)
					cb_setDynamicLinkDomain_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SetDynamicLinkDomain_Ljava_lang_String_);
				return cb_setDynamicLinkDomain_Ljava_lang_String_;
			}

			static IntPtr n_SetDynamicLinkDomain_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_dynamicLinkDomain)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				string? dynamicLinkDomain = JNIEnv.GetString (native_dynamicLinkDomain, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetDynamicLinkDomain (dynamicLinkDomain));
			}

			[global::Android.Runtime.Register ("setDynamicLinkDomain", "(Ljava/lang/String;)Lcom/google/firebase/auth/ActionCodeSettings$Builder;", "GetSetDynamicLinkDomain_Ljava_lang_String_Handler")]
			public virtual unsafe global::Firebase.Auth.ActionCodeSettings.Builder? SetDynamicLinkDomain (string? dynamicLinkDomain)
			{
				const string __id = "setDynamicLinkDomain.(Ljava/lang/String;)Lcom/google/firebase/auth/ActionCodeSettings$Builder;";
				IntPtr native_dynamicLinkDomain = JNIEnv.NewString (dynamicLinkDomain);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_dynamicLinkDomain);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_dynamicLinkDomain);
				}
			}

			static Delegate GetSetHandleCodeInApp_ZHandler ()
			{
				if (cb_setHandleCodeInApp_Z == null)
					cb_setHandleCodeInApp_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_SetHandleCodeInApp_Z);
				return cb_setHandleCodeInApp_Z;
			}

			static IntPtr n_SetHandleCodeInApp_Z (IntPtr jnienv, IntPtr native__this, bool status)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// Each setter callback returns the builder as a new local reference so Java can
				// keep chaining calls.
				return JNIEnv.ToLocalJniHandle (__this.SetHandleCodeInApp (status));
			}

			[global::Android.Runtime.Register ("setHandleCodeInApp", "(Z)Lcom/google/firebase/auth/ActionCodeSettings$Builder;", "GetSetHandleCodeInApp_ZHandler")]
			public virtual unsafe global::Firebase.Auth.ActionCodeSettings.Builder? SetHandleCodeInApp (bool status)
			{
				const string __id = "setHandleCodeInApp.(Z)Lcom/google/firebase/auth/ActionCodeSettings$Builder;";

				// A bool needs no JNI reference, so there is nothing to release and the finally is
				// empty.
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (status);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate GetSetIOSBundleId_Ljava_lang_String_Handler ()
			{
				if (cb_setIOSBundleId_Ljava_lang_String_ == null)
					cb_setIOSBundleId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SetIOSBundleId_Ljava_lang_String_);
				return cb_setIOSBundleId_Ljava_lang_String_;
			}

			static IntPtr n_SetIOSBundleId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_iOSBundleId)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				string? iOSBundleId = JNIEnv.GetString (native_iOSBundleId, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetIOSBundleId (iOSBundleId));
			}

			[global::Android.Runtime.Register ("setIOSBundleId", "(Ljava/lang/String;)Lcom/google/firebase/auth/ActionCodeSettings$Builder;", "GetSetIOSBundleId_Ljava_lang_String_Handler")]
			public virtual unsafe global::Firebase.Auth.ActionCodeSettings.Builder? SetIOSBundleId (string? iOSBundleId)
			{
				const string __id = "setIOSBundleId.(Ljava/lang/String;)Lcom/google/firebase/auth/ActionCodeSettings$Builder;";
				IntPtr native_iOSBundleId = JNIEnv.NewString (iOSBundleId);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_iOSBundleId);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_iOSBundleId);
				}
			}

			static Delegate GetSetUrl_Ljava_lang_String_Handler ()
			{
				if (cb_setUrl_Ljava_lang_String_ == null)
					cb_setUrl_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SetUrl_Ljava_lang_String_);
				return cb_setUrl_Ljava_lang_String_;
			}

			static IntPtr n_SetUrl_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_url)
			{
				global::Firebase.Auth.ActionCodeSettings.Builder __this = global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				string? url = JNIEnv.GetString (native_url, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetUrl (url));
			}

			[global::Android.Runtime.Register ("setUrl", "(Ljava/lang/String;)Lcom/google/firebase/auth/ActionCodeSettings$Builder;", "GetSetUrl_Ljava_lang_String_Handler")]
			public virtual unsafe global::Firebase.Auth.ActionCodeSettings.Builder? SetUrl (string? url)
			{
				const string __id = "setUrl.(Ljava/lang/String;)Lcom/google/firebase/auth/ActionCodeSettings$Builder;";
				IntPtr native_url = JNIEnv.NewString (url);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_url);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Firebase.Auth.ActionCodeSettings.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_url);
				}
			}

			/// <summary>
			/// Bound to the nested Java class name with a "$"; this must match the inner class name
			/// or every Builder call fails to resolve.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/ActionCodeSettings$Builder", typeof (Builder));
		}
	}
}
