// Plain stand-in for the Google Play services binding's Android.Gms.Tasks.IOnFailureListener (no Android):
// told when a task fails.
using Android.Runtime;

namespace Android.Gms.Tasks
{
    [Register ("com/google/android/gms/tasks/OnFailureListener", DoNotGenerateAcw = true)]
    public interface IOnFailureListener : IJavaObject
    {
        void OnFailure (Java.Lang.Exception e);
    }
}
