/*
 * Provides base adapters that fill lookups with ORM entities through IFormRelationshipLookup. The
 * flat variants, with and without a display type, pass the subclass's static filters to
 * GetLookupData. They fall back to an empty filter array when GetStaticFilters returns null, which
 * the default does. The tree variant instead limits every data and count query to one
 * parent-filter expression from the subclass, and passes entityCount and step through with each
 * data query.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
	public abstract class EntityLookupAdapter<TEntity, TDisplay> : LookupAdapter<TEntity, TDisplay>
		where TEntity : class, IEntity, new()
	{
		public EntityLookupAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext)
			: base(context, lookup, configContext)
		{ }

		protected override IEnumerable<TEntity> PerformLookup(IFormRelationshipLookup lookup, IConfigurationContext configContext)
		{
			// A null from an override is replaced by an empty sequence, so ToArray never runs on
			// null.
			var staticFilters = GetStaticFilters(configContext) ?? Enumerable.Empty<IEntityPredicateExpression>();

			return lookup.GetLookupData<TEntity>(configContext, null, staticFilters.ToArray());
		}

		protected virtual IEnumerable<IEntityPredicateExpression> GetStaticFilters(IConfigurationContext configContext)
		{
			return null;
		}
	}

	public abstract class EntityLookupAdapter<TEntity> : LookupAdapter<TEntity> where TEntity : class, IEntity, new()
	{
		public EntityLookupAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext) : base(context, lookup, configContext)
		{
		}

		protected override IEnumerable<TEntity> PerformLookup(IFormRelationshipLookup lookup, IConfigurationContext configContext)
		{
			var staticFilters = GetStaticFilters(configContext) ?? Enumerable.Empty<IEntityPredicateExpression>();

			return lookup.GetLookupData<TEntity>(configContext, null, staticFilters.ToArray());
		}

		protected virtual IEnumerable<IEntityPredicateExpression> GetStaticFilters(IConfigurationContext configContext)
		{
			return null;
		}
	}

	public abstract class EntityLookupTreeAdapter<TEntity> : LookupTreeAdapter<TEntity>
		where TEntity : class, IEntity, new()
	{
		protected abstract IEntityPredicateExpression GetParentFilter();

		public EntityLookupTreeAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext, object parentId, bool selectable, IEnumerable<object> selectedItemIds)
			: base(context, lookup, configContext, parentId, selectable, selectedItemIds)
		{ }

		protected override IEnumerable<TEntity> PerformLookup(IFormRelationshipLookup lookup, IConfigurationContext configContext, int entityCount, int step)
		{
			// GetParentFilter is called again on each query, so if the parent changes between
			// calls, a different set of children is fetched.
			return lookup.GetLookupData<TEntity>(configContext, entityCount, step, new IEntityPredicateExpression[] { GetParentFilter() });
		}

		protected override int PerformLookupCount(IFormRelationshipLookup lookup, IConfigurationContext configContext)
		{
			// The count uses the same parent filter as the data query, so the count and the data
			// fetched describe the same set of entities.
			return lookup.GetLookupCount<TEntity>(configContext, new IEntityPredicateExpression[] { GetParentFilter() });
		}
	}
}
