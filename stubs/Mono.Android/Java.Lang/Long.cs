// Plain stand-in for Mono.Android's Java.Lang.Long (no Android): a boxed Java long, made through the
// recorded constructor call.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register ("java/lang/Long", DoNotGenerateAcw = true)]
    public sealed class Long : Object
    {
        static readonly JniPeerMembers _members = new XAPeerMembers ("java/lang/Long", typeof (Long));

        public override JniPeerMembers JniPeerMembers => _members;

        internal Long (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "(J)V", "")]
        public unsafe Long (long value) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string __id = "(J)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue (value);
            // StartCreateInstance in this stub creates no Java object, so the value is seen only
            // by the recorded (J)V constructor call.
            var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance (__id, this, __args);
        }
    }
}
