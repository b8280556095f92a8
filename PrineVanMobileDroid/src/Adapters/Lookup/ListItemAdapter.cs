/*
 * Exposes list item entities to a lookup through the base entity query, which runs with no static
 * filters. The adapter is identified by its key constant.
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
	public class ListItemAdapter : EntityLookupAdapter<ListItemEntity>
	{
		public const string Key = "ListItemAdapter";

		private IEqualityComparer<ListItemEntity> equalityComparer;

		public override string AdapterKey
		{
			get
			{
				return Key;
			}
		}

		public override IEqualityComparer<ListItemEntity> EqualityComparer
		{
			get
			{
				// The list item comparer is built lazily on the first read of EqualityComparer and
				// then reused for every later comparison.
				if (equalityComparer == null) equalityComparer = new ListItemEqualityComparer();

				return equalityComparer;
			}
		}

		public ListItemAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext)
			: base(context, lookup, configContext) { }
	}
}
