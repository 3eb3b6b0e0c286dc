// Plain stand-in for Mono.Android's Android.Runtime.JNINativeWrapper (no Android):
// no Java calls back into managed code here, so a marshal delegate is used as it is.
using System;

namespace Android.Runtime
{
    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate (Delegate dlg) => dlg;
    }
}
