// Plain stand-in for Mono.Android's Android.OS.ParcelableWriteFlags (no Android).
using System;

namespace Android.OS
{
    [Flags]
    public enum ParcelableWriteFlags
    {
        None = 0,
        ReturnValue = 1,
    }
}
