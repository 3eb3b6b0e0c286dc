// Plain stand-in for Mono.Android's Android.OS.IBinder (no Android): a handle the system gives out, such
// as a bound service's.
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/IBinder", DoNotGenerateAcw = true)]
    public interface IBinder : IJavaObject
    {
    }
}
