// Stand-in for the Android framework: Android.Security.Keystore key generation specs.
using System;
using Java.Security;
using Java.Security.Spec;

namespace Android.Security.Keystore
{
    [Flags]
    public enum KeyStorePurpose
    {
        Encrypt = 1,
        Decrypt = 2
    }

    public sealed class KeyProperties : Java.Lang.Object
    {
        public const string DigestSha256 = "SHA-256";
        public const string DigestSha512 = "SHA-512";
        public const string EncryptionPaddingRsaPkcs1 = "PKCS1Padding";
        public const string KeyAlgorithmRsa = "RSA";
    }

    public sealed class KeyGenParameterSpec : Java.Lang.Object, IAlgorithmParameterSpec, IKeyAlias
    {
        private readonly string alias;

        private KeyGenParameterSpec(string alias)
        {
            this.alias = alias;
        }

        string IKeyAlias.Alias
        {
            get { return alias; }
        }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly string alias;

            /// <summary>
            /// The purposes, and later the digests and paddings, are dropped, so the built spec
            /// keeps only the alias.
            /// </summary>
            public Builder(string keystoreAlias, KeyStorePurpose purposes)
            {
                alias = keystoreAlias;
            }

            public KeyGenParameterSpec Build()
            {
                return new KeyGenParameterSpec(alias);
            }

            public Builder SetDigests(params string[] digests)
            {
                return this;
            }

            public Builder SetEncryptionPaddings(params string[] paddings)
            {
                return this;
            }
        }
    }
}
