/*
 * Abstract model source whose first constructed instance becomes the shared Current; later
 * instances leave Current unchanged.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Core.Configuration.Models
{
	public abstract class ModelProvider : IModelProvider
	{
		public ModelProvider()
		{
			if (Current == null)
			{
				Current = this;
			}
		}

		public static IModelProvider Current { get; private set; }

		public abstract IEnumerable<IModel> GetModels();
	}
}
