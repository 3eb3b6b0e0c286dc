// Plain stand-in for Java.Interop's JniObjectReference (part of the Android runtime, no Android):
// a JNI reference is only its handle here.
using System;

namespace Java.Interop
{
    public readonly struct JniObjectReference
    {
        public JniObjectReference (IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
