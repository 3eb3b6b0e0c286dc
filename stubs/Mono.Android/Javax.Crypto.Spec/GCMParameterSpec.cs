// Plain stand-in for Mono.Android's Javax.Crypto.Spec.GCMParameterSpec (no Android): tag length in bits
// and the IV of an AES-GCM operation.
using Android.Runtime;
using Java.Security.Spec;

namespace Javax.Crypto.Spec
{
    [Register ("javax/crypto/spec/GCMParameterSpec", DoNotGenerateAcw = true)]
    public class GCMParameterSpec : Java.Lang.Object, IAlgorithmParameterSpec
    {
        readonly byte [] iv;

        public GCMParameterSpec (int tLen, byte []? src)
        {
            TLen = tLen;
            iv = src ?? System.Array.Empty<byte> ();
        }

        public int TLen { get; }

        public byte [] GetIV () => (byte []) iv.Clone ();
    }
}
