/*
 * A do-nothing configuration provider: every load or configuration lookup returns null, and
 * persisting or clearing has no effect. One shared instance is reached through Instance, since the
 * constructor is private.
 */
using PrineVan.Mobile.Core.Configuration;

namespace PrineVan.Mobile.Core.Configuration
{
	public class EmptyApplicationConfigurationProvider : IApplicationConfigurationProvider
	{
		private static IApplicationConfigurationProvider instance;
		private EmptyApplicationConfigurationProvider()
		{
		}

		#region IApplicationConfigurationProvider Implementation

		public IApplicationConfiguration Load()
		{
			return null;
		}

		public void Persist(IApplicationConfiguration configuration)
		{
		}

		public void Clear()
		{
		}

		public IApplicationConfiguration GetDefaultConfiguration()
		{
			return null;
		}

		public IApplicationConfiguration GetUpdateConfiguration(IApplicationConfiguration currentConfig)
		{
			return null;
		}

		#endregion

		public static IApplicationConfigurationProvider Instance
		{
			get
			{
				// Built on first access; the object holds no state, so any instance behaves alike.
				if (instance == null)
				{
					instance = new EmptyApplicationConfigurationProvider();
				}
				return instance;
			}
		}
	}
}
