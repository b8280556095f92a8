/*
 * Null-object storage provider: a lazily created shared instance whose Load and Create both return
 * null instead of a storage.
 */
using PrineVan.Mobile.Core.Context;

namespace PrineVan.Mobile.Core.Storage
{
	public class EmptyApplicationStorageProvider : IApplicationStorageProvider
	{
		private static IApplicationStorageProvider instance;

		public static IApplicationStorageProvider Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new EmptyApplicationStorageProvider();
				}

				return instance;
			}
		}

		/// <summary>
		/// Private, so callers can reach the provider only through Instance.
		/// </summary>
		private EmptyApplicationStorageProvider()
		{
		}

		public IApplicationStorage Load(IApplicationContext context)
		{
			return null;
		}

		public IApplicationStorage Create(IApplicationContext context)
		{
			return null;
		}
	}
}
