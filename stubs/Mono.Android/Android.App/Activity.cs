// Plain stand-in for Mono.Android's Android.App.Activity (no Android): a peer made through the recorded
// constructor call, or wrapped around a handle coming from Java.
using System;
using Android.Runtime;
using Java.Interop;

namespace Android.App
{
    [Register ("android/app/Activity", DoNotGenerateAcw = true)]
    public class Activity : Java.Lang.Object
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
    }
}
