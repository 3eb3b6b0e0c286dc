// Plain stand-in for Mono.Android's Java.Util.Concurrent.TimeUnit (no Android): the enum constants are
// read as recorded static field gets.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Util.Concurrent
{
    [Register ("java/util/concurrent/TimeUnit", DoNotGenerateAcw = true)]
    public sealed class TimeUnit : Java.Lang.Object
    {
        static readonly JniPeerMembers _members = new XAPeerMembers ("java/util/concurrent/TimeUnit", typeof (TimeUnit));

        public override JniPeerMembers JniPeerMembers => _members;

        internal TimeUnit (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register ("SECONDS")]
        public static TimeUnit? Seconds =>
            GetObject<TimeUnit> (_members.StaticFields.GetObjectValue ("SECONDS.Ljava/util/concurrent/TimeUnit;").Handle, JniHandleOwnership.TransferLocalRef);
    }
}
