// Plain stand-in for Mono.Android's Java.Security.Spec.IAlgorithmParameterSpec (no Android): parameters
// handed to a cipher.
using Android.Runtime;

namespace Java.Security.Spec
{
    [Register ("java/security/spec/AlgorithmParameterSpec", DoNotGenerateAcw = true)]
    public interface IAlgorithmParameterSpec : IJavaObject
    {
    }
}
