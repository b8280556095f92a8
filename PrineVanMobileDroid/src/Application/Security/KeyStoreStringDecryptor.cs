/*
 * Decrypts Base64 RSA ciphertext with the private key held under an alias in the Android key store
 * and returns the result as text. Exceptions raised during decryption are recorded and reported as
 * false.
 */
using System;
using Android.Content;
using Android.Security.Keystore;
using Java.Security;
using Javax.Crypto;
using PrineVan.Mobile.Core.Security;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Droid.Application.Security
{
	public class KeyStoreStringDecryptor : KeyStoreStringEncryptionBase, IDataDecryptor<string, KeyStoreEncryptionParameters, KeyStoreEncryptionData>
	{
		public KeyStoreStringDecryptor (Android.Content.Context context)
			: base (context)
		{}

		#region IDataDecryptor interface

		public bool TryDecryptData (string encryptedString, KeyStoreEncryptionParameters parameters, KeyStoreEncryptionData encyptionData, out string decryptedString)
		{
			// A missing alias or null encryption data returns false without touching the key
			// store.
			if (parameters == null 
				|| string.IsNullOrEmpty (parameters.Alias)
				|| encyptionData == null) {
				decryptedString = null;
				return false;
			}

			try {
				Cipher outCipher = Cipher.GetInstance (Transformation);

				// When the alias has no key, GetSecretKey returns null, Init then throws, and the
				// catch turns that into a false result.
				outCipher.Init (CipherMode.DecryptMode, GetSecretKey (parameters));
				byte[] decryptedBytes = outCipher.DoFinal (Convert.FromBase64String (encryptedString));

				if (decryptedBytes != null) { 
					decryptedString = System.Text.Encoding.Default.GetString (decryptedBytes);
					return true;
				}
			} catch (Exception ex) {
				ApplicationUsage.RecordError (ex, "Error getting value from Android safe storage.");
			}

			decryptedString = null;
			return false;
		}

		#endregion IDataDecryptor

		protected IKey GetSecretKey (KeyStoreEncryptionParameters parameters)
		{
			if (parameters == null 
				|| string.IsNullOrEmpty (parameters.Alias)) {
				return null;
			}

			string alias = parameters.Alias;
			// Unlike the encryptor, this never generates a key: an alias with no key yields null.
			if (KeyStore.ContainsAlias (alias)) {
				return KeyStore.GetKey (alias, null);
			}

			return null;
		}
	}
}
