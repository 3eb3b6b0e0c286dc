// Plain stand-in for Mono.Android's Javax.Crypto.Cipher (no Android): the one transformation the app uses,
// AES/GCM/NoPadding decryption, done with .NET's AES-GCM (the tag is the last bytes of the input).
using System;
using System.Security.Cryptography;
using Android.Runtime;
using Java.Security;
using Java.Security.Spec;
using Javax.Crypto.Spec;

namespace Javax.Crypto
{
    [Register ("javax/crypto/SecretKey", DoNotGenerateAcw = true)]
    public interface ISecretKey : IKey
    {
    }

    [Register ("javax/crypto/Cipher", DoNotGenerateAcw = true)]
    public class Cipher : Java.Lang.Object
    {
        CipherMode mode;
        byte []? key;
        GCMParameterSpec? spec;

        Cipher ()
        {
        }

        /// <summary>
        /// Transformations other than AES/GCM/NoPadding throw here, while Android's Cipher supports
        /// many more.
        /// </summary>
        public static Cipher? GetInstance (string? transformation) =>
            transformation == "AES/GCM/NoPadding" ? new Cipher () : throw new NotSupportedException (transformation);

        public void Init (CipherMode opmode, IKey? key, IAlgorithmParameterSpec? @params)
        {
            mode = opmode;
            this.key = key?.GetEncoded ();
            spec = @params as GCMParameterSpec;
        }

        public byte []? DoFinal (byte []? input, int inputOffset, int inputLen)
        {
            // Encrypt mode throws here, while Android's Cipher also encrypts.
            if (key == null || spec == null || input == null || mode != CipherMode.DecryptMode)
                throw new InvalidOperationException ("Cipher not initialised for decryption");
            int tagLength = spec.TLen / 8;
            using var aes = new AesGcm (key, tagLength);
            var data = input.AsSpan (inputOffset, inputLen);
            var plain = new byte [inputLen - tagLength];
            aes.Decrypt (spec.GetIV (), data [..^tagLength], data [^tagLength..], plain);
            return plain;
        }
    }

    public enum CipherMode
    {
        EncryptMode = 1,
        DecryptMode = 2,
    }
}
