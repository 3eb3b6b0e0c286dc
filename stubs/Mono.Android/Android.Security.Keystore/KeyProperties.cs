// Plain stand-in for Mono.Android's Android.Security.Keystore.KeyProperties (no Android): the names of the
// key store's algorithms, block modes and paddings.
namespace Android.Security.Keystore
{
    public abstract class KeyProperties
    {
        public const string KeyAlgorithmAes = "AES";
        public const string BlockModeGcm = "GCM";
        public const string EncryptionPaddingNone = "NoPadding";
    }
}
