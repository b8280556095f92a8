/*
 * Keeps a static registry of segment providers and gathers the segments of every registered
 * provider for a form action's settings. Providers are queried in registration order and their
 * results are joined into one list, so the list follows that order. Before any registration the
 * registry is null and lookups return an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Actions.ActionSegments
{
	/// <summary>
	/// Class handling the retrieval of Action Segments perform
	/// </summary>
	public static class ActionSegmentUtilities
	{

		private static ICollection<IActionSegmentProvider> Providers
		{
			get;
			set;
		}

		/// <summary>
		/// Registers new IActionSegmentProvider
		/// </summary>
		/// <param name="provider"></param>
		public static void RegisterActionSegmentProvider(IActionSegmentProvider provider)
		{
			if (provider != null) 
			{
				if (Providers == null) 
				{
					Providers = new List<IActionSegmentProvider> ();
				}

				Providers.Add(provider);
			}
		}

		/// <summary>
		/// Retrieves the action segments
		/// </summary>
		/// <param name="settings"></param>
        public static IEnumerable<IActionSegment> GetActionSegments(this IFormActionSettings settings, ISubmitEntityController<Storage.Orm.Entity.RecordEntity> recordController)
		{
		    var results = new List<IActionSegment>();

			if (Providers != null)
			{
				foreach (var provider in Providers)
			    {
			        // A null result from a provider is treated as empty, so AddRange does not
			        // throw.
			        results.AddRange(provider.GetActionSegments(settings, recordController) ?? Enumerable.Empty<IActionSegment>());
			    }				
			}

			return results;
		}
	}

}
