/*
 * Supplies agency entities to a lookup through the shared entity lookup base. It identifies itself
 * by its key constant and adds no static filters, so the base query runs with an empty filter
 * array.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;
using PrineVan.Mobile.Droid.Application.Storage.Orm.Entities;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
	public class AgencyAdapter : EntityLookupAdapter<AgencyEntity>
	{
		public const string Key = "AgencyAdapter";

		public override string AdapterKey { get { return Key; } }

		private IEqualityComparer<AgencyEntity> equalityComparer;

		public override IEqualityComparer<AgencyEntity> EqualityComparer { get { return equalityComparer; } }

		public AgencyAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext)
			: base(context, lookup, configContext)
		{
			// The comparer is built once here and then returned unchanged by EqualityComparer for
			// the life of the adapter.
			equalityComparer = new AgencyEqualityComparer();
		}
	}
}
