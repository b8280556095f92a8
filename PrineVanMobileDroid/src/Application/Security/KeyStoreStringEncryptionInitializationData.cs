/*
 * Two small carriers passed between the storage provider and the crypto helpers: the key alias,
 * and an optional IV.
 */
namespace PrineVan.Mobile.Droid.Application.Security
{
	public class KeyStoreEncryptionParameters
	{
		public string Alias { get; set; }

		public KeyStoreEncryptionParameters (string alias)
		{
			Alias = alias;
		}
	}

	public class KeyStoreEncryptionData
	{
		public byte[] InitializationVector { get; set; }

		public KeyStoreEncryptionData (byte[] iv = null)
		{
			InitializationVector = iv;
		}
	}
}
