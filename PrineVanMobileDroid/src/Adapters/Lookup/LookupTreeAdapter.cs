/*
 * Shows one level of a lookup tree in a RecyclerView, a page at a time, with a checkmark on nodes
 * whose ids are in the selected set. DataBind counts the matches and loads the current page, while
 * ShowPage and Rebind append further pages after the rows already shown. Tapping a node with
 * children raises NodeExpanded; tapping a leaf raises NodeSelected or NodeDeselected, but only
 * when the adapter is selectable. Subclasses supply the queries, ids, display names and the test
 * for children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Droid.Controls;
using Java.Lang;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using Object = Java.Lang.Object;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
    public abstract class LookupTreeAdapter<T> : RecyclerView.Adapter, ILookupAdapter<T>, IPagingAdapter
    {
        /// <summary>
        /// Backing delegates for the public events; the click handlers built in OnBindViewHolder
        /// invoke them directly.
        /// </summary>
        private EventHandler<LookupTreeEventArgs> nodeSelected;
        private EventHandler<LookupTreeEventArgs> nodeDeselected;
        private EventHandler<LookupTreeEventArgs> nodeExpanded;

        public IEnumerable<T> Items { get; private set; }
        /// <summary>
        /// Counts by enumerating Items on each call.
        /// </summary>
        public override int ItemCount { get { return Items.Count(); } }
        public virtual int? MinimumItems { get; set; }
        /// <summary>
        /// Only MaximumItems is read here. No value, or a value above 1, allows multiple selection;
        /// with 1 or less, a leaf tap raises NodeSelected whenever a handler is attached.
        /// </summary>
        public virtual int? MaximumItems { get; set; }

        public event EventHandler<LookupTreeEventArgs> NodeSelected
        {
            add { nodeSelected += value; }
            remove { nodeSelected -= value; }
        }

        public event EventHandler<LookupTreeEventArgs> NodeDeselected
        {
            add { nodeDeselected += value; }
            remove { nodeDeselected -= value; }
        }

        public event EventHandler<LookupTreeEventArgs> NodeExpanded
        {
            add { nodeExpanded += value; }
            remove { nodeExpanded -= value; }
        }

        /// <summary>
        /// Node loaded from the constructor's parentId; left at its default when that id is null.
        /// </summary>
        public T Parent { get; set; }

        public IFormRelationshipLookup Lookup { get; private set; }
        public IConfigurationContext ConfigurationContext { get; private set; }

        public abstract string AdapterKey { get; }
        public abstract IEqualityComparer<T> EqualityComparer { get; }

        public abstract T GetNodeById(object id);
        public abstract object GetIdByNode(T node);
        public abstract T GetParentById(object id);
        /// <summary>
        /// entityCount is the page size and step is the number of rows to skip.
        /// </summary>
        protected abstract IEnumerable<T> PerformLookup(IFormRelationshipLookup lookup, IConfigurationContext configContext, int entityCount, int step);
        protected abstract int PerformLookupCount(IFormRelationshipLookup lookup, IConfigurationContext configContext);
        public abstract string GetNodeDisplayName(T item);
        protected abstract bool HasChildren(T item);

        public int PageSize { get; set; }
        public int NumberOfPages { get { return GetNumberOfPages(); } }
        public int CurrentPageIndex { get; private set; }

        protected Context Context { get; private set; }
        protected bool Selectable { get; private set; }
        /// <summary>
        /// Ids whose nodes get a checkmark. They are matched by string form, and this adapter never
        /// replaces the collection after construction.
        /// </summary>
        protected IEnumerable<object> SelectedItemIds { get; private set; }

        /// <summary>
        /// Set only by DataBind; drives NumberOfPages.
        /// </summary>
        int TotalEntities;

        public LookupTreeAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext,
            object parentId, bool selectable, IEnumerable<object> selectedItemIds)
        {
            Lookup = lookup;
            ConfigurationContext = configContext;
            Context = context;
            Selectable = selectable;

            // A null selection becomes an empty list, so OnBindViewHolder can query it without a
            // null check.
            SelectedItemIds = selectedItemIds ?? new List<object>();
            Items = new List<T>();
            CurrentPageIndex = 0;
            PageSize = 50;

            // GetParentById is abstract, so this runs the subclass override before the subclass
            // constructor body has run; the override must not depend on state set there.
            if (parentId != null)
                Parent = GetParentById(parentId);
        }

        /// <summary>
        /// Replaces Items with the page at CurrentPageIndex and redraws every row; it does not
        /// reset the page index.
        /// </summary>
        public void DataBind()
        {
            TotalEntities = PerformLookupCount(Lookup, ConfigurationContext);
            Items = PerformLookup(Lookup, ConfigurationContext, PageSize, CurrentPageIndex * PageSize);
            NotifyDataSetChanged();
        }

        public void Rebind()
        {
            // With nothing loaded yet, a full bind is done instead of an append.
            if (Items == null || !Items.Any())
            {
                DataBind();
                return;
            }

            // Appends the page at CurrentPageIndex after the current rows and notifies only the
            // inserted range: 50 rows plus a fetched page of 50 gives NotifyItemRangeInserted(50,
            // 50).
            var currentItems = Items.ToList();
            var oldItemsCount = currentItems.Count();

            currentItems.AddRange(PerformLookup(Lookup, ConfigurationContext, PageSize, CurrentPageIndex * PageSize));
            Items = currentItems;
            
            var newItemsCount = currentItems.Count();
            NotifyItemRangeInserted(oldItemsCount, newItemsCount - oldItemsCount);
        }

        /// <summary>
        /// Unlike LookupAdapter.Exists, this does not bind first; with nothing loaded it reports
        /// false. Matching uses EqualityComparer and returns the loaded instances.
        /// </summary>
        public bool Exists(IEnumerable<T> items, out IEnumerable<T> existingItems)
        {
            if (Items == null || !Items.Any())
            {
                existingItems = Enumerable.Empty<T>();
                return false;
            }

            existingItems = Items.Intersect(items, EqualityComparer);
            return existingItems.Any();
        }

        public virtual void UpdateConfigurationContext(IConfigurationContext configContext)
        {
            ConfigurationContext = configContext;
        }

        public void ShowPage(int index)
        {
            // The bound includes NumberOfPages itself; a larger index is ignored.
            if (index <= NumberOfPages)
            {
                CurrentPageIndex = index;
                Rebind();
            }
        }

        private int GetNumberOfPages()
        {
            if (PageSize <= 0)
                return 1;

            // Integer division: 120 matches at 50 per page give 2, and ShowPage then accepts
            // indexes 0 to 2.
            return TotalEntities / PageSize;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is LookupRecyclerViewHolder)
            {
                var lookupHolder = holder as LookupRecyclerViewHolder;

                // Skips binding for a position beyond the current items.
                if (position < ItemCount)
                {
                    var item = Items.ElementAt(position);
                    // Ids are compared as strings, so a Guid id and its string form count as the
                    // same node.
                    var selected = SelectedItemIds.Select(id => id.ToString()).Contains(GetIdByNode(item).ToString());
                    var multipleAllowed = !MaximumItems.HasValue || MaximumItems.Value > 1;

                    // Resource 0 clears the image, so a null Drawable later marks the row as
                    // unchecked in the click handler.
                    lookupHolder.SelectorCheckbox.SetImageResource(selected ? Resource.Drawable.BlueOnWhiteCheck : 0);
                    lookupHolder.SelectorTextView.Text = GetNodeDisplayName(item);

                    LookupTreeNodeClickListener clickListener = null;

                    // A node with children only expands; it cannot be selected even when
                    // Selectable is true.
                    if (HasChildren(item))
                    {
                        lookupHolder.SelectorTextView.AddClickableUserInterfaceFeedback();
                        clickListener = new LookupTreeNodeClickListener();
                        clickListener.Click += (sender, args) =>
                        {
                            if (nodeExpanded != null)
                                nodeExpanded(lookupHolder.SelectorTextView, new LookupTreeEventArgs(item));
                        };
                    }
                    else
                        if (Selectable)
                        {
                            lookupHolder.SelectorTextView.AddClickableUserInterfaceFeedback();

                            clickListener = new LookupTreeNodeClickListener();
                            clickListener.Click += (sender, args) =>
                            {
                                // Unchecked rows, or any row in single-selection mode, raise
                                // NodeSelected; a checked row in multi-selection mode raises
                                // NodeDeselected.
                                if (lookupHolder.SelectorCheckbox.Drawable == null || !multipleAllowed)
                                {
                                    if (nodeSelected != null)
                                    {
                                        nodeSelected(lookupHolder.SelectorTextView, new LookupTreeEventArgs(item));
                                        return;
                                    }
                                }

                                if (nodeDeselected != null)
                                    nodeDeselected(lookupHolder.SelectorTextView, new LookupTreeEventArgs(item));
                            };
                        }

                    // Set on every bind, including to null, so a recycled holder does not keep the
                    // listener from the item it showed before.
                    lookupHolder.SelectorTextView.SetOnClickListener(clickListener);
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView attaches the row itself.
            var layout = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.LookupTextViewItem, parent, false);
            var viewHolder = new LookupRecyclerViewHolder(layout);

            return viewHolder;
        }

        /// <summary>
        /// Resolves a theme attribute to its drawable through the context's theme, following
        /// references; attribute 0 gives null.
        /// </summary>
        Drawable GetNodeSelectionDrawable(int attributeId)
        {
            if (attributeId == 0)
                return null;

            var outValue = new TypedValue();
            Context.Theme.ResolveAttribute(attributeId, outValue, true);

            if (outValue == null)
                return null;

            return ContextCompat.GetDrawable(Context, outValue.ResourceId);
        }

        /// <summary>
        /// Looks up the text and checkmark views once per row view, so binding does not search the
        /// view tree again.
        /// </summary>
        private class LookupRecyclerViewHolder : RecyclerView.ViewHolder
        {
            public TextView SelectorTextView { get; private set; }
            public ImageView SelectorCheckbox { get; private set; }

            public LookupRecyclerViewHolder(View itemView) : base(itemView)
            {
                SelectorTextView = itemView.FindViewById<TextView>(Resource.Id.Selector_TextView);
                SelectorCheckbox = itemView.FindViewById<ImageView>(Resource.Id.Selector_Checkbox);
            }
        }

        /// <summary>
        /// Bridges Android's click interface to a .NET event. Deriving from Java.Lang.Object gives
        /// it the Java peer the interface needs, and the clicked view is passed as sender.
        /// </summary>
        private class LookupTreeNodeClickListener : Object, View.IOnClickListener
        {
            private EventHandler click;

            public event EventHandler Click
            {
                add { click += value; }
                remove { click -= value; }
            }

            public void OnClick(View v)
            {
                if (click != null)
                    click(v, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Nested in the generic adapter, so Item has the adapter's node type.
        /// </summary>
        public class LookupTreeEventArgs : EventArgs
        {
            public T Item { get; private set; }

            public LookupTreeEventArgs(T item)
            {
                Item = item;
            }
        }
    }
}
