// Plain stand-in for the Google Play services binding's Android.Gms.Tasks.Task (no Android): only the
// peer type is used.
using System;
using Android.Runtime;

namespace Android.Gms.Tasks
{
    [Register ("com/google/android/gms/tasks/Task", DoNotGenerateAcw = true)]
    public class Task : Java.Lang.Object
    {
        protected Task (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
