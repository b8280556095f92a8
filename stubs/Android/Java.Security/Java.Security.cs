// Stand-in for the Android framework: Java.Security keys and the Android key store, with RSA from System.Security.Cryptography.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Android.Runtime;
using Java.Security.Cert;
using Java.Security.Spec;

namespace Java.Security
{
    public interface IKey : IJavaObject
    {
    }

    public interface IPublicKey : IKey
    {
    }

    /// <summary>One half of an RSA key pair; both halves share the key material.</summary>
    internal class RsaKey : Java.Lang.Object, IKey
    {
        internal RsaKey(RSA rsa, bool isPrivate)
        {
            Rsa = rsa;
            IsPrivate = isPrivate;
        }

        internal RSA Rsa { get; }

        internal bool IsPrivate { get; }
    }

    internal sealed class RsaPublicKey : RsaKey, IPublicKey
    {
        internal RsaPublicKey(RSA rsa) : base(rsa, false)
        {
        }
    }

    public sealed class KeyPair : Java.Lang.Object
    {
        internal KeyPair(RSA rsa)
        {
            Public = new RsaPublicKey(rsa);
            Private = new RsaKey(rsa, true);
        }

        internal RsaPublicKey Public { get; }

        internal RsaKey Private { get; }
    }

    /// <summary>
    /// A key store; the "AndroidKeyStore" type holds the RSA key pairs generated for it, by alias,
    /// kept in the device's data folder (alias.pk8, PKCS#8) so that a later run finds the same keys.
    /// </summary>
    public class KeyStore : Java.Lang.Object
    {
        internal static readonly Dictionary<string, RSA> AndroidKeys = new Dictionary<string, RSA>();

        /// <summary>The folder of the key files; null keeps the keys in memory only.</summary>
        internal static string Folder;

        private KeyStore()
        {
        }

        public static KeyStore GetInstance(string type)
        {
            if (type != "AndroidKeyStore")
            {
                throw new NotSupportedException(type + " KeyStore not available");
            }
            return new KeyStore();
        }

        public bool ContainsAlias(string alias)
        {
            return Find(alias) != null;
        }

        /// <summary>The certificate of the alias's key pair (it carries the public key), or null.</summary>
        public Certificate GetCertificate(string alias)
        {
            RSA rsa = Find(alias);
            return rsa == null ? null : new Certificate(new RsaPublicKey(rsa));
        }

        /// <summary>The private key of the alias, or null.</summary>
        public IKey GetKey(string alias, char[] password)
        {
            RSA rsa = Find(alias);
            return rsa == null ? null : new RsaKey(rsa, true);
        }

        public void Load(LoadStoreParameter param)
        {
        }

        private static RSA Find(string alias)
        {
            lock (AndroidKeys)
            {
                if (!AndroidKeys.TryGetValue(alias, out RSA rsa) && Folder != null && File.Exists(KeyFile(alias)))
                {
                    rsa = RSA.Create();
                    rsa.ImportPkcs8PrivateKey(File.ReadAllBytes(KeyFile(alias)), out int read);
                    AndroidKeys[alias] = rsa;
                }
                return rsa;
            }
        }

        /// <summary>Keeps the key pair under the alias.</summary>
        internal static void Store(string alias, RSA rsa)
        {
            lock (AndroidKeys)
            {
                AndroidKeys[alias] = rsa;
                if (Folder != null)
                {
                    Directory.CreateDirectory(Folder);
                    File.WriteAllBytes(KeyFile(alias), rsa.ExportPkcs8PrivateKey());
                }
            }
        }

        private static string KeyFile(string alias)
        {
            return Path.Combine(Folder, string.Concat(alias.Select(c => char.IsLetterOrDigit(c) || c == '.' || c == '_' || c == '-' ? c : '_')) + ".pk8");
        }

        public interface LoadStoreParameter : IJavaObject
        {
        }
    }

    /// <summary>Generates RSA key pairs; with the "AndroidKeyStore" provider the pair is stored under the spec's alias.</summary>
    public class KeyPairGenerator : Java.Lang.Object
    {
        private readonly string provider;
        private string alias;

        private KeyPairGenerator(string provider)
        {
            this.provider = provider;
        }

        public static KeyPairGenerator GetInstance(string algorithm, string provider)
        {
            if (algorithm != "RSA")
            {
                throw new NotSupportedException(algorithm + " KeyPairGenerator not available");
            }
            return new KeyPairGenerator(provider);
        }

        public virtual void Initialize(IAlgorithmParameterSpec @params)
        {
            alias = @params is IKeyAlias spec ? spec.Alias : null;
        }

        public virtual KeyPair GenerateKeyPair()
        {
            RSA rsa = RSA.Create(2048);
            if (provider == "AndroidKeyStore" && alias != null)
            {
                KeyStore.Store(alias, rsa);
            }
            return new KeyPair(rsa);
        }
    }

    /// <summary>A key generation spec that names the key store alias.</summary>
    internal interface IKeyAlias
    {
        string Alias { get; }
    }
}

namespace Java.Security.Cert
{
    public class Certificate : Java.Lang.Object
    {
        internal Certificate(IPublicKey publicKey)
        {
            PublicKey = publicKey;
        }

        public virtual IPublicKey PublicKey { get; }
    }
}

namespace Java.Security.Spec
{
    public interface IAlgorithmParameterSpec : IJavaObject
    {
    }
}
