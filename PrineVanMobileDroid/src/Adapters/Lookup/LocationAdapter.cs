/*
 * Presents locations as a tree in which each level is loaded by comparing ParentId with the
 * current parent's LocationId. Nodes are shown by their Location text and identified by
 * LocationId. Ids passed in are converted to integers before matching, and any id that fails
 * conversion gives null.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;
using PrineVan.Mobile.Droid.Application.Storage.Orm.Entities;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
	public class LocationAdapter : EntityLookupTreeAdapter<LocationEntity>
	{
		public const string Key = "LocationAdapter";

		private IEqualityComparer<LocationEntity> equalityComparer;

		public override string AdapterKey
		{
			get
			{
				return Key;
			}
		}

		public override IEqualityComparer<LocationEntity> EqualityComparer
		{
			get
			{
				if (equalityComparer == null) equalityComparer = new LocationEqualityComparer();

				return equalityComparer;
			}
		}

		public LocationAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext, object parentId, bool selectable, IEnumerable<object> selectedItemIds)
			: base(context, lookup, configContext, parentId, selectable, selectedItemIds) { }

		public override string GetNodeDisplayName(LocationEntity node)
		{
			return node.Location;
		}

		protected override bool HasChildren(LocationEntity node)
		{
			return node.GetChildren().Any();
		}

		public override LocationEntity GetNodeById(object id)
		{
			// Searches the adapter's Items rather than querying storage, so an id not among them
			// also returns null.
			if (new Core.DataConversion.IntegerDataConverter<object>().ConvertFrom(id, out var integerId) && integerId != null)
			{
				return Items.Where(location => location.LocationId == integerId).FirstOrDefault();
			}
			
			return null;
		}

		public override object GetIdByNode(LocationEntity node)
		{
			return node.LocationId;
		}

		public override LocationEntity GetParentById(object id)
		{
			if (new Core.DataConversion.IntegerDataConverter<object>().ConvertFrom(id, out var integerId) && integerId != null)
			{
				var staticFilters = new IEntityPredicateExpression[]
				{
					new EntityPredicateExpression<LocationEntity>(
						l => l.LocationId == integerId.Value)
				};

				// Unlike GetNodeById, this queries storage through Lookup with an exact LocationId
				// filter and takes the first result, so it does not depend on Items.
				return Lookup.GetLookupData<LocationEntity>(ConfigurationContext, 1, staticFilters).FirstOrDefault();
			}

			return null;
		}

		protected override IEntityPredicateExpression GetParentFilter()
		{
			// With no parent set, parentId is null, so this level is the set of locations whose
			// ParentId compares equal to null.
			var parentId = Parent?.LocationId;

			return new EntityPredicateExpression<LocationEntity>(
				location => location.ParentId == parentId);
		}
	}
}
