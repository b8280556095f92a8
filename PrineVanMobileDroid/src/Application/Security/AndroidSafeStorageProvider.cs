/*
 * Stores secret strings, such as the authentication token and storage keys, encrypted in the
 * setting store under a key for each data type. Each data type maps to a key-store alias. The
 * alias gives one setting key for the Base64 ciphertext and another for a Base64 IV. Writing
 * encrypts with an encryptor chosen by API level, saves any IV and then the ciphertext. Reading
 * loads the IV and the ciphertext and passes both to the decryptor.
 */
using System;
using Android.Content;
using PrineVan.Mobile.Core.Security;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Droid.Application.Setting;

namespace PrineVan.Mobile.Droid.Application.Security
{
	public class AndroidSafeStorageProvider : ISafeStorageProvider
	{
		protected IDataEncryptor<string, KeyStoreEncryptionParameters, KeyStoreEncryptionData> Encryptor { get; private set; }
		protected IDataDecryptor<string, KeyStoreEncryptionParameters, KeyStoreEncryptionData> Decryptor { get; private set; }
		protected ISettingProvider Settings { get; private set; }
		protected Android.Content.Context Context { get; private set; }

		/// <summary>
		/// The encryptor and decryptor are created here, and each opens its own key-store instance
		/// in its base constructor.
		/// </summary>
		public AndroidSafeStorageProvider (Android.Content.Context context, ISettingProvider settings)
		{
			Context = context;
			Settings = settings;
			Encryptor = GetEncryptor ();
			Decryptor = GetDecryptor ();
		}

		#region ISafeStorageProvider

		public bool TryGetValue (SecureDataType dataType, out string value)
		{
			string alias = GetAliasForDataType (dataType);
			string valueSettingKey = GetSettingsKeyForDataType (dataType);
			// The IV is read before the checks below; for an unmapped data type the alias is null,
			// so this yields null.
			byte[] iv = GetInitializationVectorForAlias (alias);
			string encryptedValue = null;

			// Returns false with a null value when the data type has no alias or no ciphertext has
			// been stored for it yet.
			if (Decryptor != null 
				&& !string.IsNullOrEmpty (alias) 
				&& !string.IsNullOrEmpty (valueSettingKey)
				&& Settings.TryGetTextValue (valueSettingKey, out encryptedValue)) {
				KeyStoreEncryptionParameters parameters = new KeyStoreEncryptionParameters (alias);
				KeyStoreEncryptionData encryptionData = new KeyStoreEncryptionData (iv);

				return Decryptor.TryDecryptData (encryptedValue, parameters, encryptionData, out value);
			}

			value = null;
			return false;
		}

		public bool TrySetValue (SecureDataType dataType, string value)
		{
			string alias = GetAliasForDataType (dataType);
			string valueSettingKey = GetSettingsKeyForDataType (dataType);
			KeyStoreEncryptionParameters parameters = new KeyStoreEncryptionParameters (alias);
			string encryptedValue = null;
			KeyStoreEncryptionData encryptionData = null;

			// Null or empty values are rejected, so an empty secret cannot be stored and the
			// setting keeps its previous ciphertext.
			if (Encryptor != null
			    && !string.IsNullOrEmpty (value)
				&& !string.IsNullOrEmpty (alias) 
				&& !string.IsNullOrEmpty (valueSettingKey)
				&& Encryptor.TryEncryptData (value, parameters, out encryptedValue, out encryptionData)) {
				// The IV is saved before the ciphertext; when the encryption data carries no IV,
				// nothing is written for it.
				PersistEncryptionData (parameters, encryptionData);
				Settings.SetTextValue (valueSettingKey, encryptedValue);
				return true;
			}

			return false;
		}

		#endregion ISafeStorageProvider

		private IDataEncryptor<string, KeyStoreEncryptionParameters, KeyStoreEncryptionData> GetEncryptor ()
		{
			// API level 23 (M) and above generate keys with KeyGenParameterSpec, and older levels
			// use the legacy generator spec; both share the same encryption path.
			if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.M) {
				return new KeyStoreStringEncryptor (Context);
			} else {
				return new KeyStoreLegacyStringEncryptor (Context);
			}
		}

		private IDataDecryptor<string, KeyStoreEncryptionParameters, KeyStoreEncryptionData> GetDecryptor ()
		{
			// One decryptor serves both encryptors because both keep RSA key pairs under the same
			// alias in the same key store.
			return new KeyStoreStringDecryptor (Context);
		}

		/// <summary>
		/// These strings serve as key-store aliases and as setting-key suffixes, so renaming one
		/// leaves its existing key and stored value under the old name.
		/// </summary>
		private string GetAliasForDataType (SecureDataType datatype)
		{
			switch (datatype) {
			case SecureDataType.AuthenticationToken:
				return "AuthenticationToken";
			case SecureDataType.StorageKey:
				return "StorageKey";
			case SecureDataType.PreviousStorageKey:
				return "PreviousStorageKey";
			default:
				return null;
			}
		}

		private string GetSettingsKeyForDataType (SecureDataType datatype)
		{
			string alias = GetAliasForDataType (datatype);
			if (alias == null) {
				return null;
			}

			// Example: AuthenticationToken gives the setting key
			// AndroidSetting_AuthenticationToken.
			return string.Format ("{0}{1}", AndroidSettingProvider.SETTINGS_ANDROID_SPECIFIC_PREFIX, alias);
		}

		private void PersistEncryptionData (KeyStoreEncryptionParameters parameters, 
			KeyStoreEncryptionData encryptionData)
		{
			if (parameters == null || encryptionData == null) {
				return;
			}

			if (encryptionData.InitializationVector != null) {
				PersistInitializationVector (parameters.Alias, encryptionData.InitializationVector);
			}
		}

		private void PersistInitializationVector (string alias, byte[] iv)
		{
			string ivSettingsKey = GetInitializationVectorSettingKeyForAlias (alias);
			if (string.IsNullOrEmpty (ivSettingsKey) || iv == null) {
				return;
			}

			Settings.SetTextValue (ivSettingsKey, Convert.ToBase64String (iv));
		}

		private KeyStoreEncryptionData GetEncryptionData (KeyStoreEncryptionParameters parameters)
		{
			if (parameters == null) {
				return null;
			}

			return new KeyStoreEncryptionData (GetInitializationVectorForAlias (parameters.Alias));
		}

		private byte[] GetInitializationVectorForAlias (string alias)
		{
			string ivSettingsKey = GetInitializationVectorSettingKeyForAlias (alias);
			string iv = null;

			if (!string.IsNullOrEmpty (ivSettingsKey)
			    && Settings.TryGetTextValue (ivSettingsKey, out iv)) {
				return Convert.FromBase64String (iv);
			}

			return null;
		}

		private string GetInitializationVectorSettingKeyForAlias (string alias)
		{
			if (alias == null) {
				return null;
			}

			// Example: StorageKey gives AndroidSetting_StorageKey_IV, stored next to its value
			// key.
			return string.Format ("{0}{1}_IV", AndroidSettingProvider.SETTINGS_ANDROID_SPECIFIC_PREFIX, alias);
		} 
	}
}
