/*
 * Wraps the Java class com/google/firebase/auth/PhoneAuthOptions and its nested Builder as managed
 * peers. A caller gets a Builder from one of the static NewBuilder overloads and chains setters,
 * each of which calls the Java setter and wraps the Builder that Java returns. Build then produces
 * a PhoneAuthOptions, whose state is read back through zz-prefixed methods. Every call is
 * nonvirtual or static and finds its Java target by name and signature through its own class's
 * _members table; neither class has a path for Java to call back into managed code. Object
 * arguments travel as JNI handles and are kept alive until the call returns, and string arguments
 * are turned into Java local references that are deleted afterwards.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Firebase.Auth
{
	[Register ("com/google/firebase/auth/PhoneAuthOptions", DoNotGenerateAcw = true)]
	public sealed class PhoneAuthOptions : Java.Lang.Object
	{
		/// <summary>
		/// Lookup table for the outer class only. Builder declares its own _members, which hides
		/// this one inside Builder, so each class resolves against the right Java class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/PhoneAuthOptions", typeof (PhoneAuthOptions));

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
		/// Internal, so code outside this assembly gets instances through Builder.Build or from
		/// Java rather than by constructing them.
		/// </summary>
		internal PhoneAuthOptions (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register ("newBuilder", "()Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
		public static unsafe Builder NewBuilder ()
		{
			// The Java method takes no arguments, so null stands in for the argument block. The
			// resulting Java Builder is wrapped, and the wrapper takes ownership of the local
			// reference.
			var __rm = _members.StaticMethods.InvokeObjectMethod ("newBuilder.()Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", null);
			return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("newBuilder", "(Lcom/google/firebase/auth/FirebaseAuth;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
		public static unsafe Builder NewBuilder (FirebaseAuth firebaseAuth)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null firebaseAuth is sent as IntPtr.Zero, which Java receives as null. The
				// managed side does not reject it.
				__args [0] = new JniArgumentValue (firebaseAuth == null ? IntPtr.Zero : firebaseAuth.Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("newBuilder.(Lcom/google/firebase/auth/FirebaseAuth;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", __args);
				return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps firebaseAuth reachable until the static call completes, so its handle
				// cannot be invalidated by collection mid-call.
				GC.KeepAlive (firebaseAuth);
			}
		}

		[Register ("zza", "()Landroid/app/Activity;", "")]
		public unsafe Android.App.Activity Zza ()
		{
			// GetObject with TransferLocalRef takes over the returned local reference. A null Java
			// result comes back as null, not as an empty peer.
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zza.()Landroid/app/Activity;", this, null);
			return Java.Lang.Object.GetObject<Android.App.Activity> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zza", "(Z)V", "")]
		public unsafe void Zza (bool p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			// Void call, so no result reference has to be wrapped or released afterwards.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("zza.(Z)V", this, __args);
		}

		[Register ("zzb", "()Lcom/google/firebase/auth/FirebaseAuth;", "")]
		public unsafe FirebaseAuth Zzb ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzb.()Lcom/google/firebase/auth/FirebaseAuth;", this, null);
			return Java.Lang.Object.GetObject<FirebaseAuth> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zzc", "()Lcom/google/firebase/auth/MultiFactorSession;", "")]
		public unsafe MultiFactorSession Zzc ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzc.()Lcom/google/firebase/auth/MultiFactorSession;", this, null);
			return Java.Lang.Object.GetObject<MultiFactorSession> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zzd", "()Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;", "")]
		public unsafe PhoneAuthProvider.ForceResendingToken Zzd ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzd.()Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;", this, null);
			// Nested Java types map to nested managed types. PhoneAuthProvider$ForceResendingToken
			// in the signature becomes PhoneAuthProvider.ForceResendingToken here.
			return Java.Lang.Object.GetObject<PhoneAuthProvider.ForceResendingToken> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zze", "()Lcom/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks;", "")]
		public unsafe PhoneAuthProvider.OnVerificationStateChangedCallbacks Zze ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zze.()Lcom/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks;", this, null);
			return Java.Lang.Object.GetObject<PhoneAuthProvider.OnVerificationStateChangedCallbacks> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zzf", "()Lcom/google/firebase/auth/PhoneMultiFactorInfo;", "")]
		public unsafe PhoneMultiFactorInfo Zzf ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzf.()Lcom/google/firebase/auth/PhoneMultiFactorInfo;", this, null);
			return Java.Lang.Object.GetObject<PhoneMultiFactorInfo> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zzg", "()Ljava/lang/Long;", "")]
		public unsafe Java.Lang.Long Zzg ()
		{
			// Returns a boxed java.lang.Long rather than a managed long, so a Java null stays a
			// null reference. Callers read the number with LongValue only after checking for null.
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzg.()Ljava/lang/Long;", this, null);
			return Java.Lang.Object.GetObject<Java.Lang.Long> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zzh", "()Ljava/lang/String;", "")]
		public unsafe string Zzh ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzh.()Ljava/lang/String;", this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zzi", "()Ljava/util/concurrent/Executor;", "")]
		public unsafe Java.Util.Concurrent.IExecutor Zzi ()
		{
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("zzi.()Ljava/util/concurrent/Executor;", this, null);
			// The Java return type is the Executor interface, so the result is retrieved as the
			// managed IExecutor binding rather than as a concrete class.
			return Java.Lang.Object.GetObject<Java.Util.Concurrent.IExecutor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("zzj", "()Z", "")]
		public unsafe bool Zzj ()
		{
			// Like the other boolean accessors, this returns a primitive by value, with no
			// reference to manage.
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("zzj.()Z", this, null);
		}

		[Register ("zzk", "()Z", "")]
		public unsafe bool Zzk ()
		{
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("zzk.()Z", this, null);
		}

		[Register ("zzl", "()Z", "")]
		public unsafe bool Zzl ()
		{
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("zzl.()Z", this, null);
		}

		[Register ("com/google/firebase/auth/PhoneAuthOptions$Builder", DoNotGenerateAcw = true)]
		public sealed class Builder : Java.Lang.Object
		{
			/// <summary>
			/// Separate lookup table for the nested Java class. The '$' in PhoneAuthOptions$Builder
			/// is the JNI spelling of a nested class name.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/firebase/auth/PhoneAuthOptions$Builder", typeof (Builder));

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
			/// Internal constructor. Managed code obtains Builder peers from NewBuilder or from the
			/// setters, each of which wraps the Builder reference that Java returned.
			/// </summary>
			internal Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			[Register ("build", "()Lcom/google/firebase/auth/PhoneAuthOptions;", "")]
			public unsafe PhoneAuthOptions Build ()
			{
				// Any exception Java throws from build propagates out of this call instead of
				// producing an options object.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("build.()Lcom/google/firebase/auth/PhoneAuthOptions;", this, null);
				return Java.Lang.Object.GetObject<PhoneAuthOptions> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			[Register ("requireSmsValidation", "(Z)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
			public unsafe Builder RequireSmsValidation (bool p0)
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The bool is passed as a JNI boolean. The returned Builder is wrapped, so calls
				// can be chained.
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("requireSmsValidation.(Z)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", this, __args);
				return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			[Register ("setActivity", "(Landroid/app/Activity;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
			public unsafe Builder SetActivity (Android.App.Activity activity)
			{
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null activity is sent as IntPtr.Zero, so Java receives null instead of the
					// managed side throwing.
					__args [0] = new JniArgumentValue (activity == null ? IntPtr.Zero : activity.Handle);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("setActivity.(Landroid/app/Activity;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", this, __args);
					return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps activity alive until Java has returned, so the handle passed in the
					// argument block stays valid throughout the call.
					GC.KeepAlive (activity);
				}
			}

			[Register ("setCallbacks", "(Lcom/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
			public unsafe Builder SetCallbacks (PhoneAuthProvider.OnVerificationStateChangedCallbacks callbacks)
			{
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Same null and lifetime handling as SetActivity, applied to the callbacks
					// object.
					__args [0] = new JniArgumentValue (callbacks == null ? IntPtr.Zero : callbacks.Handle);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("setCallbacks.(Lcom/google/firebase/auth/PhoneAuthProvider$OnVerificationStateChangedCallbacks;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", this, __args);
					return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					GC.KeepAlive (callbacks);
				}
			}

			[Register ("setForceResendingToken", "(Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
			public unsafe Builder SetForceResendingToken (PhoneAuthProvider.ForceResendingToken token)
			{
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null token is sent to Java as null. As with the other object setters, the
					// argument is kept alive in finally.
					__args [0] = new JniArgumentValue (token == null ? IntPtr.Zero : token.Handle);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("setForceResendingToken.(Lcom/google/firebase/auth/PhoneAuthProvider$ForceResendingToken;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", this, __args);
					return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					GC.KeepAlive (token);
				}
			}

			[Register ("setMultiFactorHint", "(Lcom/google/firebase/auth/PhoneMultiFactorInfo;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
			public unsafe Builder SetMultiFactorHint (PhoneMultiFactorInfo hint)
			{
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (hint == null ? IntPtr.Zero : hint.Handle);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("setMultiFactorHint.(Lcom/google/firebase/auth/PhoneMultiFactorInfo;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", this, __args);
					return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					GC.KeepAlive (hint);
				}
			}

			[Register ("setMultiFactorSession", "(Lcom/google/firebase/auth/MultiFactorSession;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
			public unsafe Builder SetMultiFactorSession (MultiFactorSession session)
			{
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (session == null ? IntPtr.Zero : session.Handle);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("setMultiFactorSession.(Lcom/google/firebase/auth/MultiFactorSession;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", this, __args);
					return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					GC.KeepAlive (session);
				}
			}

			[Register ("setPhoneNumber", "(Ljava/lang/String;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
			public unsafe Builder SetPhoneNumber (string phoneNumber)
			{
				// Converts phoneNumber to a Java string local reference. The finally block deletes
				// that reference after the call, whether or not the call throws.
				IntPtr native_phoneNumber = JNIEnv.NewString (phoneNumber);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_phoneNumber);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("setPhoneNumber.(Ljava/lang/String;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", this, __args);
					return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_phoneNumber);
				}
			}

			[Register ("setTimeout", "(Ljava/lang/Long;Ljava/util/concurrent/TimeUnit;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", "")]
			public unsafe Builder SetTimeout (Java.Lang.Long timeout, Java.Util.Concurrent.TimeUnit unit)
			{
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					// timeout is a boxed java.lang.Long, so a managed number must be wrapped
					// first. For example, new Java.Lang.Long(60) with TimeUnit.Seconds gives sixty
					// seconds. Either argument may be null and is then sent as a Java null.
					__args [0] = new JniArgumentValue (timeout == null ? IntPtr.Zero : timeout.Handle);
					__args [1] = new JniArgumentValue (unit == null ? IntPtr.Zero : unit.Handle);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("setTimeout.(Ljava/lang/Long;Ljava/util/concurrent/TimeUnit;)Lcom/google/firebase/auth/PhoneAuthOptions$Builder;", this, __args);
					return Java.Lang.Object.GetObject<Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Both arguments are kept reachable until after the call, so neither handle
					// can be collected while Java reads it.
					GC.KeepAlive (timeout);
					GC.KeepAlive (unit);
				}
			}
		}
	}
}
