/*
 * Encrypts strings with the public key of an RSA key pair kept in the Android key store, and
 * creates the pair the first time an alias is used. The legacy subclass differs only in how it
 * generates the pair, for devices below API level 23. The output is Base64 text plus encryption
 * data that carries no IV.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Security;
using Android.Security.Keystore;
using Android.Util;
using Java.Math;
using Java.Security;
using Java.Security.Spec;
using Java.Text;
using Java.Util;
using Javax.Crypto;
using Javax.Security.Auth.X500;
using PrineVan.Mobile.Core.Security;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Droid.Application.Security
{
	public class KeyStoreStringEncryptor : KeyStoreStringEncryptionBase, IDataEncryptor<string, KeyStoreEncryptionParameters, KeyStoreEncryptionData>
	{
		public KeyStoreStringEncryptor (Android.Content.Context context)
			: base (context)
		{}

		#region IDataEncryptor interface

		public bool TryEncryptData (string data, KeyStoreEncryptionParameters parameters, out string encryptedString, out KeyStoreEncryptionData encyptionData)
		{
			if (parameters == null 
				|| string.IsNullOrEmpty (parameters.Alias)) {
				encryptedString = null;
				encyptionData = null;
				return false;
			}

			try {
				Cipher inCipher = Cipher.GetInstance (Transformation);

				// GetSecretKey generates the key pair when the alias is new; failures there are
				// caught and recorded like any other encryption error.
				inCipher.Init (CipherMode.EncryptMode, GetSecretKey (parameters));
				// RSA with PKCS#1 padding limits the plaintext to the key size minus 11 bytes, for
				// example 245 bytes with a 2048-bit key; longer input throws and the method
				// returns false.
				byte[] encryptedBytes = inCipher.DoFinal (System.Text.Encoding.Default.GetBytes (data));

				if (encryptedBytes != null) {
					encryptedString = Convert.ToBase64String (encryptedBytes); 
					encyptionData = new KeyStoreEncryptionData ();
					return true;
				}
			} catch (Exception ex) {
				ApplicationUsage.RecordError (ex, "Error setting value in Android safe storage.");
			}

			encryptedString = null;
			encyptionData = null;
			return false;
		}

		#endregion IDataEncryptor interface

		protected IKey GetSecretKey (KeyStoreEncryptionParameters parameters)
		{
			if (parameters == null 
				|| string.IsNullOrEmpty (parameters.Alias)) {
				return null;
			}

			string alias = parameters.Alias;
			if (!KeyStore.ContainsAlias (alias)) {
				GenerateKey (alias);
			}

			// Only the certificate's public key is needed to encrypt; the private key stays in the
			// key store for the decryptor.
			return KeyStore.GetCertificate (alias).PublicKey;
		}

		protected virtual void GenerateKey (string alias)
		{
			KeyPairGenerator generator = KeyPairGenerator.GetInstance (KeyProperties.KeyAlgorithmRsa, KeystoreInstanceType);
			// The key is allowed both purposes and PKCS#1 padding, so the decryptor's
			// transformation is accepted for the same pair.
			KeyGenParameterSpec spec = new KeyGenParameterSpec.Builder (alias,
				KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt)
				.SetDigests(KeyProperties.DigestSha256, KeyProperties.DigestSha512)
				.SetEncryptionPaddings(KeyProperties.EncryptionPaddingRsaPkcs1).Build ();

			generator.Initialize (spec);
			generator.GenerateKeyPair ();
		}
	}

	public class KeyStoreLegacyStringEncryptor : KeyStoreStringEncryptor
	{
		public KeyStoreLegacyStringEncryptor (Android.Content.Context context)
			: base (context)
		{}

		protected override void GenerateKey (string alias)
		{
			// The self-signed certificate is valid from now for 20 years, with a fixed subject and
			// serial number.
			Java.Util.Calendar notBefore = Java.Util.Calendar.Instance;
			Java.Util.Calendar notAfter = Java.Util.Calendar.Instance;
			notAfter.Add (Java.Util.CalendarField.Year, 20);

			var spec = new KeyPairGeneratorSpec.Builder(Context).SetAlias(alias)
				.SetSubject (new X500Principal ("CN=Sample Name, O=Android Authority"))
				.SetSerialNumber (BigInteger.One)
				.SetStartDate(notBefore.Time)
				.SetEndDate(notAfter.Time).Build();

			var generator = KeyPairGenerator.GetInstance ("RSA", KeystoreInstanceType);

			generator.Initialize (spec);
			generator.GenerateKeyPair ();
		}
	}
}
