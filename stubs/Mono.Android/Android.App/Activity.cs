// Plain stand-in for Mono.Android's Android.App.Activity (no Android): a peer made through the recorded
// constructor call, or wrapped around a handle coming from Java. The host drives its lifecycle (and answers, through
// SystemScreen, for the system screens started for a result); the calls
// it makes into the system (permission requests, starting activities, finishing) are recorded, and a
// permission request is put to the person and answered through OnRequestPermissionsResult.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Interop;

namespace Android.App
{
    [Register ("android/app/Activity", DoNotGenerateAcw = true)]
    public class Activity : ContextWrapper
    {
        static readonly JniPeerMembers _members = new XAPeerMembers ("android/app/Activity", typeof (Activity));

        public override JniPeerMembers JniPeerMembers => _members;

        protected Activity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "()V", "")]
        public unsafe Activity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string __id = "()V";
            if (Handle != IntPtr.Zero)
                return;
            var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance (__id, this, null);
        }

        /// <summary>The activities created and not finished; the app is in the foreground while there is one.</summary>
        internal static int Running;

        public bool IsFinishing { get; private set; }

        public virtual Android.Views.View? CurrentFocus => null;

        protected virtual void OnCreate (Bundle? savedInstanceState)
        {
            JavaCalls.Record ("android/app/Activity", "onCreate.(Landroid/os/Bundle;)V", this, savedInstanceState);
            System.Threading.Interlocked.Increment (ref Running);
        }

        protected virtual void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent? data)
        {
        }

        [Obsolete ("deprecated")]
        public virtual void OnBackPressed ()
        {
            JavaCalls.Record ("android/app/Activity", "onBackPressed.()V", this);
            Finish ();
        }

        public async void RequestPermissions (string [] permissions, int requestCode)
        {
            JavaCalls.Record ("android/app/Activity", "requestPermissions.([Ljava/lang/String;I)V", this, string.Join (",", permissions), requestCode);
            if (PermissionPrompt != null)
                await PermissionPrompt (permissions);
            OnRequestPermissionsResult (requestCode, permissions, Array.ConvertAll (permissions, CheckSelfPermission));
        }

        public virtual void OnRequestPermissionsResult (int requestCode, string [] permissions, [GeneratedEnum] Android.Content.PM.Permission [] grantResults)
        {
            JavaCalls.Record ("android/app/Activity", "onRequestPermissionsResult.(I[Ljava/lang/String;[I)V", this, requestCode, string.Join (",", permissions), string.Join (",", grantResults));
        }

        /// <summary>The system screen an activity started for a result shows (set by the host): its result, or null for none.</summary>
        public static Func<Intent?, System.Threading.Tasks.Task<Result?>>? SystemScreen { get; set; }

        public virtual async void StartActivityForResult (Intent? intent, int requestCode)
        {
            JavaCalls.Record ("android/app/Activity", "startActivityForResult.(Landroid/content/Intent;I)V", this, intent, requestCode);
            if (SystemScreen != null && await SystemScreen (intent) is { } result)
                OnActivityResult (requestCode, result, null);
        }

        public virtual void Finish ()
        {
            JavaCalls.Record ("android/app/Activity", "finish.()V", this);
            if (!IsFinishing)
                System.Threading.Interlocked.Decrement (ref Running);
            IsFinishing = true;
        }

        public virtual void FinishAndRemoveTask ()
        {
            JavaCalls.Record ("android/app/Activity", "finishAndRemoveTask.()V", this);
            Finish ();
        }
    }
}
