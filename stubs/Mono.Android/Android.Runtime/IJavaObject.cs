// Plain stand-in for Mono.Android's Android.Runtime.IJavaObject (no Android):
// a managed peer of a Java object, known by its JNI handle; disposing it lets go of the Java object.
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}
