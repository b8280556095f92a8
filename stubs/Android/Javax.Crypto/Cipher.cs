// Stand-in for the Android framework: Javax.Crypto RSA cipher over System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using Java.Security;

namespace Javax.Crypto
{
    public enum CipherMode
    {
        EncryptMode = 1,
        DecryptMode = 2
    }

    /// <summary>Encrypts or decrypts with an RSA key; "RSA/ECB/PKCS1Padding" is the transformation available.</summary>
    public class Cipher : Java.Lang.Object
    {
        private CipherMode mode;
        private RsaKey key;

        private Cipher()
        {
        }

        public static Cipher GetInstance(string transformation)
        {
            // Android offers many other transformations and throws NoSuchAlgorithmException for
            // unknown ones, while this stub throws NotSupportedException.
            if (transformation != "RSA/ECB/PKCS1Padding")
            {
                throw new NotSupportedException("Cipher " + transformation + " not available");
            }
            return new Cipher();
        }

        public byte[] DoFinal(byte[] input)
        {
            if (key == null)
            {
                throw new InvalidOperationException("Cipher not initialized");
            }
            return mode == CipherMode.EncryptMode
                ? key.Rsa.Encrypt(input, RSAEncryptionPadding.Pkcs1)
                : key.Rsa.Decrypt(input, RSAEncryptionPadding.Pkcs1);
        }

        /// <summary>Encrypting takes the public key, decrypting the private one.</summary>
        public void Init(CipherMode opmode, IKey key)
        {
            RsaKey rsaKey = key as RsaKey;
            // Android also allows encrypting with a private key, but this stub refuses it.
            if (rsaKey == null || rsaKey.IsPrivate != (opmode == CipherMode.DecryptMode))
            {
                throw new ArgumentException("Invalid key for " + opmode, nameof(key));
            }
            mode = opmode;
            this.key = rsaKey;
        }
    }
}
