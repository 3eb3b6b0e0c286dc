/*
 * Exposes the Java class com/google/firebase/auth/PhoneAuthCredential to managed code as a peer
 * type. Each property or method packs its arguments into JNI argument values and calls the Java
 * member by name and signature through the shared _members table. It then turns the returned local
 * reference into a managed string or peer object. For getProvider, getSignInMethod, getSmsCode and
 * writeToParcel there is also a path from Java back into managed code: a Get...Handler method
 * lazily creates and caches a delegate to an n_ method, which finds the managed instance and calls
 * its managed member, so an override in a managed subclass is what Java sees. The zz-prefixed
 * members are called nonvirtually or statically and have no such path back.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Firebase.Auth
{
	[Register ("com/google/firebase/auth/PhoneAuthCredential", DoNotGenerateAcw = true)]
	public class PhoneAuthCredential : AuthCredential
	{
		/// <summary>
		/// Holds the cached JNI class and member lookups for this Java class. Every call below
		/// finds its target here by a "name.signature" string, so a string that does not match the
		/// Java signature fails only when the call runs, not at compile time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/PhoneAuthCredential", typeof (PhoneAuthCredential));

		/// <summary>
		/// These fields cache the marshalling delegates, one per member that Java can dispatch back
		/// into managed code. Each stays null until its Get...Handler method is first asked for it.
		/// </summary>
		static Delegate cb_getProvider;
		static Delegate cb_getSignInMethod;
		static Delegate cb_getSmsCode;
		static Delegate cb_writeToParcel_Landroid_os_Parcel_I;

		[Register ("CREATOR")]
		public static Android.OS.IParcelableCreator Creator {
			get {
				// Reads the static CREATOR field again on every property read. The JNI local
				// reference it returns is handed to GetObject with TransferLocalRef, so the
				// returned wrapper owns that reference and nothing here deletes it.
				var reference = _members.StaticFields.GetObjectValue ("CREATOR.Landroid/os/Parcelable$Creator;");
				return Java.Lang.Object.GetObject<Android.OS.IParcelableCreator> (reference.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object. transfer says whether this wrapper takes over the JNI
		/// reference (TransferLocalRef) or only borrows it (DoNotTransfer).
		/// </summary>
		protected PhoneAuthCredential (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static Delegate GetGetProviderHandler ()
		{
			// The delegate is built on first request and the same instance is returned on later
			// calls. It wraps n_GetProvider so that native code can invoke it.
			if (cb_getProvider == null)
				cb_getProvider = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetProvider));
			return cb_getProvider;
		}

		static IntPtr n_GetProvider (IntPtr jnienv, IntPtr native__this)
		{
			// Called from Java. native__this is borrowed (DoNotTransfer) because the JNI caller
			// still owns it. The value is read through the managed Provider property, so an
			// override in a managed subclass is the one that answers.
			var __this = Java.Lang.Object.GetObject<PhoneAuthCredential> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString creates a new Java string local reference, which is returned to the Java
			// caller as the result.
			return JNIEnv.NewString (__this.Provider);
		}

		public override unsafe string Provider {
			[Register ("getProvider", "()Ljava/lang/String;", "GetGetProviderHandler")]
			get {
				// Virtual invocation, so Java dispatches on the runtime class and a Java
				// subclass's getProvider runs if this peer wraps one.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getProvider.()Ljava/lang/String;", this, null);
				// GetString copies the Java string into a managed string. Because of
				// TransferLocalRef, it also releases the local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetSignInMethodHandler ()
		{
			if (cb_getSignInMethod == null)
				cb_getSignInMethod = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetSignInMethod));
			return cb_getSignInMethod;
		}

		static IntPtr n_GetSignInMethod (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<PhoneAuthCredential> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.SignInMethod);
		}

		public override unsafe string SignInMethod {
			[Register ("getSignInMethod", "()Ljava/lang/String;", "GetGetSignInMethodHandler")]
			get {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getSignInMethod.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetSmsCodeHandler ()
		{
			if (cb_getSmsCode == null)
				cb_getSmsCode = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetSmsCode));
			return cb_getSmsCode;
		}

		static IntPtr n_GetSmsCode (IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<PhoneAuthCredential> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.SmsCode);
		}

		/// <summary>
		/// Declared virtual here rather than override, because getSmsCode is introduced on this
		/// class and not on AuthCredential.
		/// </summary>
		public virtual unsafe string SmsCode {
			[Register ("getSmsCode", "()Ljava/lang/String;", "GetGetSmsCodeHandler")]
			get {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getSmsCode.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetWriteToParcel_Landroid_os_Parcel_IHandler ()
		{
			if (cb_writeToParcel_Landroid_os_Parcel_I == null)
				cb_writeToParcel_Landroid_os_Parcel_I = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLI_V (n_WriteToParcel_Landroid_os_Parcel_I));
			return cb_writeToParcel_Landroid_os_Parcel_I;
		}

		/// <summary>
		/// Entry point for Java calls to writeToParcel. Both the receiver and the Parcel are
		/// borrowed references. The int flags are cast directly to ParcelableWriteFlags, so any bit
		/// values pass through unchanged.
		/// </summary>
		static void n_WriteToParcel_Landroid_os_Parcel_I (IntPtr jnienv, IntPtr native__this, IntPtr native_dest, int native_flags)
		{
			var __this = Java.Lang.Object.GetObject<PhoneAuthCredential> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var dest = Java.Lang.Object.GetObject<Android.OS.Parcel> (native_dest, JniHandleOwnership.DoNotTransfer);
			var flags = (Android.OS.ParcelableWriteFlags) native_flags;
			__this.WriteToParcel (dest, flags);
		}

		[Register ("writeToParcel", "(Landroid/os/Parcel;I)V", "GetWriteToParcel_Landroid_os_Parcel_IHandler")]
		public override unsafe void WriteToParcel (Android.OS.Parcel dest, Android.OS.ParcelableWriteFlags flags)
		{
			try {
				// The argument block lives on the stack for the duration of the call only. A null
				// dest is sent as IntPtr.Zero, which Java sees as null.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (dest == null ? IntPtr.Zero : dest.Handle);
				__args [1] = new JniArgumentValue ((int) flags);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("writeToParcel.(Landroid/os/Parcel;I)V", this, __args);
			} finally {
				// Keeps dest reachable until the Java call has returned, so its handle stays valid
				// while Java uses it.
				GC.KeepAlive (dest);
			}
		}

		[Register ("zza", "()Lcom/google/firebase/auth/AuthCredential;", "")]
		public sealed override unsafe AuthCredential Zza ()
		{
			// Nonvirtual call, so PhoneAuthCredential's own Java zza runs even for a Java subclass
			// instance. This matches the managed override being sealed.
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zza.()Lcom/google/firebase/auth/AuthCredential;", this, null);
			return Java.Lang.Object.GetObject<AuthCredential> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zza", "(Z)Lcom/google/firebase/auth/PhoneAuthCredential;", "")]
		public unsafe PhoneAuthCredential Zza (bool p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The managed bool is passed as a JNI boolean argument.
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zza.(Z)Lcom/google/firebase/auth/PhoneAuthCredential;", this, __args);
			return Java.Lang.Object.GetObject<PhoneAuthCredential> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zza", "(Ljava/lang/String;Ljava/lang/String;)Lcom/google/firebase/auth/PhoneAuthCredential;", "")]
		public static unsafe PhoneAuthCredential Zza (string p0, string p1)
		{
			// Both strings become Java local references before the call. They must outlive the
			// call, which is why they are released only in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				// Static call on the Java class itself; no instance reference is passed.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("zza.(Ljava/lang/String;Ljava/lang/String;)Lcom/google/firebase/auth/PhoneAuthCredential;", __args);
				return Java.Lang.Object.GetObject<PhoneAuthCredential> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The finally block deletes both local references even when the Java call throws,
				// so repeated calls do not exhaust the local reference table.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		[Register ("zzb", "()Ljava/lang/String;", "")]
		public unsafe string Zzb ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzb.()Ljava/lang/String;", this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zzb", "(Ljava/lang/String;Ljava/lang/String;)Lcom/google/firebase/auth/PhoneAuthCredential;", "")]
		public static unsafe PhoneAuthCredential Zzb (string p0, string p1)
		{
			// Same marshalling and cleanup steps as the static Zza(string, string), but it calls
			// zzb.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("zzb.(Ljava/lang/String;Ljava/lang/String;)Lcom/google/firebase/auth/PhoneAuthCredential;", __args);
				return Java.Lang.Object.GetObject<PhoneAuthCredential> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		[Register ("zzc", "()Ljava/lang/String;", "")]
		public unsafe string Zzc ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzc.()Ljava/lang/String;", this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zzd", "()Ljava/lang/String;", "")]
		public unsafe string Zzd ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzd.()Ljava/lang/String;", this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zze", "()Z", "")]
		public unsafe bool Zze ()
		{
			// A primitive boolean comes back by value, so there is no reference to take over or
			// release.
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("zze.()Z", this, null);
		}
	}
}
