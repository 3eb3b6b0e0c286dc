// Plain stand-in for Xamarin.AndroidX.Lifecycle's AndroidX.Lifecycle.ILifecycleOwner (no Android): an owner
// of a lifecycle, such as an activity, that back-press callbacks are tied to.
using Android.Runtime;

namespace AndroidX.Lifecycle
{
    [Register ("androidx/lifecycle/LifecycleOwner", DoNotGenerateAcw = true)]
    public interface ILifecycleOwner : IJavaObject
    {
    }
}
