// Plain stand-in for Mono.Android's Android.Runtime.XAPeerMembers (no Android):
// the member tables of a bound Java class.
using System;
using Java.Interop;

namespace Android.Runtime
{
    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers (string jniPeerTypeName, Type managedPeerType) : base (jniPeerTypeName, managedPeerType)
        {
        }
    }
}
