/*
 * Shared setup for the key-store string helpers: each instance opens and loads the Android key
 * store and provides the RSA/ECB/PKCS1 cipher transformation that subclasses use.
 */
using Android.Content;
using Java.Security;

namespace PrineVan.Mobile.Droid.Application.Security
{
	public abstract class KeyStoreStringEncryptionBase
	{
		protected KeyStore KeyStore { get; private set; }
		protected virtual string KeystoreInstanceType { get { return "AndroidKeyStore"; } }
		protected virtual string Transformation { get { return "RSA/ECB/PKCS1Padding"; } }
		protected Android.Content.Context Context { get; private set; }

		public KeyStoreStringEncryptionBase (Android.Content.Context context)
		{
			Context = context;

			KeyStore = KeyStore.GetInstance (KeystoreInstanceType);
			KeyStore.Load (null);
		}
	}
}
