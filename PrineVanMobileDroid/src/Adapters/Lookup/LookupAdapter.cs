/*
 * Fills an Android ArrayAdapter from a lookup query: subclasses run the query in PerformLookup and
 * turn each item into a display object with ConvertToDisplay. Setting Items replaces the adapter's
 * contents with the converted list, and DataBind or Rebind run the query again and notify the
 * list. Exists checks candidate items against the loaded items with the subclass's
 * EqualityComparer, binding first if no bind has happened yet. The single-type-argument form shows
 * the items unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
    public abstract class LookupAdapter<TItem, TDisplay> : ArrayAdapter<TDisplay>, ILookupAdapter<TItem>
    {
        public abstract string AdapterKey { get; }
        public abstract IEqualityComparer<TItem> EqualityComparer { get; }
        public IEnumerable<TItem> Items
        {
            get { return items; }
            // Stores the raw items in items and rebuilds the display list in the same order, so
            // the rows shown line up with Items by position.
            private set
            {
                items = value;
                Clear();
                AddAll(items.Select(i => ConvertToDisplay(i)).ToList());
            }
        }
        public IEnumerable<TItem> items { get; private set; }
        public IFormRelationshipLookup Lookup { get; private set; }
        public IConfigurationContext ConfigurationContext { get; private set; }
        /// <summary>
        /// Set only by DataBind; lets Exists load data on first use.
        /// </summary>
        protected bool DataBound { get; private set; }

        /// <summary>
        /// Starts with the platform's one-line row layout and an empty backing list.
        /// </summary>
        public LookupAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext) : base(context, Android.Resource.Layout.SimpleListItem1, new List<TDisplay>())
        {
            Initialize(lookup, configContext);
        }

        private void Initialize(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            Lookup = lookup;
            ConfigurationContext = configContext;
            // Assigning through the setter gives a non-null, empty Items before any bind.
            Items = new List<TItem>();
        }

        /// <summary>
        /// Same query as Rebind, but also marks the adapter as bound so Exists stops loading on
        /// demand.
        /// </summary>
        public void DataBind()
        {
            Items = PerformLookup(Lookup, ConfigurationContext);
            NotifyDataSetChanged();
            DataBound = true;
        }

        public void Rebind()
        {
            Items = PerformLookup(Lookup, ConfigurationContext);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns the loaded items that match any given item under EqualityComparer. For example,
        /// loaded ids 1, 2, 3 and given ids 2, 4 give existingItems {2} and true. The result is a
        /// deferred query, evaluated here by Any and again whenever the caller enumerates it.
        /// </summary>
        public virtual bool Exists(IEnumerable<TItem> items, out IEnumerable<TItem> existingItems)
        {
            if (!DataBound)
            {
                DataBind();
            }

            if (Items == null || !Items.Any())
            {
                existingItems = Enumerable.Empty<TItem>();
                return false;
            }

            existingItems = Items.Intersect(items, EqualityComparer);
            return existingItems.Any();
        }

        /// <summary>
        /// Only stores the context; the next DataBind or Rebind queries with it.
        /// </summary>
        public virtual void UpdateConfigurationContext(IConfigurationContext configContext)
        {
            ConfigurationContext = configContext;
        }

        protected abstract IEnumerable<TItem> PerformLookup(IFormRelationshipLookup lookup, IConfigurationContext configContext);
        protected abstract TDisplay ConvertToDisplay(TItem item);
    }

    public abstract class LookupAdapter<TItem> : LookupAdapter<TItem, TItem>
    {
        public LookupAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext) : base(context, lookup, configContext) { }

        /// <summary>
        /// Identity conversion, so the display type is the item type.
        /// </summary>
        protected override TItem ConvertToDisplay(TItem item)
        {
            return item;
        }
    }
}
