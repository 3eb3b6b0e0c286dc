// Plain stand-in for Java.Interop's JniType (part of the Android runtime, no Android):
// a Java class known by its JNI name, with a class reference handed out by JNIEnv.
using Android.Runtime;

namespace Java.Interop
{
    public sealed class JniType
    {
        public JniType (string name)
        {
            Name = name;
            PeerReference = new JniObjectReference (JNIEnv.NewHandle ());
        }

        public string Name { get; }

        public JniObjectReference PeerReference { get; }
    }
}
