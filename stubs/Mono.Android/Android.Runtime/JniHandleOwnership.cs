// Plain stand-in for Mono.Android's Android.Runtime.JniHandleOwnership (no Android):
// who releases a JNI reference handed to a peer.
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }
}
