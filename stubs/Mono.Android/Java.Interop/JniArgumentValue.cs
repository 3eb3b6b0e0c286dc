// Plain stand-in for Java.Interop's JniArgumentValue (part of the Android runtime, no Android):
// one jvalue slot; the JNI signature of the call says how to read it.
using System;

namespace Java.Interop
{
    public struct JniArgumentValue
    {
        readonly long value;

        public JniArgumentValue (bool value) => this.value = value ? 1 : 0;
        public JniArgumentValue (int value) => this.value = value;
        public JniArgumentValue (long value) => this.value = value;
        public JniArgumentValue (IntPtr value) => this.value = (long) value;

        internal long Value => value;
    }
}
