// Plain stand-in for Mono.Android's Android.Runtime.IJavaObject (no Android):
// a managed peer of a Java object, known by its JNI handle.
using System;

namespace Android.Runtime
{
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }
}
