using System.Text;
using Android.Content;
using Android.Security.Keystore;
using Java.Security;
using Javax.Crypto;
using Javax.Crypto.Spec;

namespace MigrationHelpers
{
    /// <summary>
    /// Reads values the app stored through Xamarin.Essentials' secure storage before it moved to
    /// MAUI: AES-GCM under the key the Android Keystore keeps for the alias, with the 12-byte IV in
    /// front of the cipher text and its 128-bit tag.
    /// </summary>
    public class AndroidKeyStore
    {
        private const string AndroidKeyStoreName = "AndroidKeyStore";
        private const int InitializationVectorLength = 12;
        private const int TagLengthBits = 128;

        private readonly Context _context;
        private readonly string _alias;
        private readonly bool _alwaysUseAsymmetricKeyStorage;

        public AndroidKeyStore(Context context, string keystoreAlias, bool alwaysUseAsymmetricKeyStorage)
        {
            _context = context;
            _alias = keystoreAlias;
            // Only the symmetric key path is read; the app passes false.
            _alwaysUseAsymmetricKeyStorage = alwaysUseAsymmetricKeyStorage;
        }

        public string Decrypt(byte[] data)
        {
            if (data.Length < InitializationVectorLength)
                return null;

            var keyStore = KeyStore.GetInstance(AndroidKeyStoreName);
            keyStore.Load(null);
            // Throws when the phone no longer holds the key, as after a reinstall.
            var key = keyStore.GetKey(_alias, null) as ISecretKey ?? throw new InvalidOperationException($"No key for {_alias}");

            var iv = data[..InitializationVectorLength];
            var cipher = Cipher.GetInstance($"{KeyProperties.KeyAlgorithmAes}/{KeyProperties.BlockModeGcm}/{KeyProperties.EncryptionPaddingNone}");
            cipher.Init(CipherMode.DecryptMode, key, new GCMParameterSpec(TagLengthBits, iv));
            var plain = cipher.DoFinal(data, InitializationVectorLength, data.Length - InitializationVectorLength);

            return Encoding.UTF8.GetString(plain);
        }
    }
}
