/*
 * Pages lookup results into a RecyclerView as the user types, and raises SuggestionClicked with
 * the entity id when a row is tapped. ApplyFilter stores the text and, when the filter counts as
 * changed, resets to page 0 and rebinds; ShowPage moves the page index and rebinds. GetDataSource
 * builds the rows: after a filter change it drops the old rows and recounts, otherwise it appends
 * the next page to the rows already held. Subclasses supply text-based and static filters, which
 * are merged into one predicate set used by both the count query and the data query.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Droid.Adapters.MainViews;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Adapters.Lookup.AutoSuggest
{
    public abstract class BaseAutoSuggestRecyclerViewLookupAdapter<TEntity> : BaseRecyclerViewAdapter<TEntity>, IAutoSuggestLookupAdapter, IPagingAdapter, IFilterable<string> where TEntity : class, IEntity, new()
    {
        private EventHandler<AutoSuggestEventArgs> suggestionClicked;

        /// <summary>
        /// Returns predicates for the typed text; a null result is treated as no filters.
        /// </summary>
        protected abstract IEnumerable<IEntityPredicateExpression> GetAutoSuggestFilters(string textFilter);
        /// <summary>
        /// Resolves typed text to a single entity id without a tap; callers reach it through
        /// IAutoSuggestLookupAdapter.
        /// </summary>
        protected abstract bool TryExactMatchEntityByTextSuggestion(string suggestion, out string id);
        protected abstract string GetEntityId(TEntity entity);

        protected override int ViewHolderLayoutResourceId { get { return Resource.Layout.List_Row; } }

        public event EventHandler<AutoSuggestEventArgs> SuggestionClicked
        {
            add { suggestionClicked += value; }
            remove { suggestionClicked -= value; }
        }

        protected override string AdapterLogName { get; }
        public RecyclerView.Adapter RecyclerViewAdapter { get { return this; } }

        protected Context Context { get; private set; }
        protected IFormRelationshipLookup Lookup { get; private set; }
        protected IConfigurationContext ConfigurationContext { get; private set; }

        public int PageSize { get; set; }
        public int NumberOfPages { get { return GetNumberOfPages(); } }
        public int CurrentPageIndex { get; private set; }

        protected string TextFilter { get; private set; }
        /// <summary>
        /// When false, a null TextFilter yields no rows and a zero total, so nothing is shown
        /// before the first filter is applied.
        /// </summary>
        protected virtual bool AllowNoTextFilter { get { return false; } }

        /// <summary>
        /// Recomputed on every read, so the count query and the data query each call
        /// GetAutoSuggestFilters and GetStaticFilters afresh.
        /// </summary>
        protected IEnumerable<IEntityPredicateExpression> EntityFilters { get { return GetEntityFilters(); } }

        /// <summary>
        /// Total matches for the current filters. It is refreshed only after a filter change or
        /// zeroed when no query runs, and NumberOfPages is derived from it.
        /// </summary>
        int TotalEntities;
        /// <summary>
        /// Set by ApplyFilter and cleared by GetDataSource after it recounts, so the count query
        /// runs once per filter change rather than once per page.
        /// </summary>
        bool hasFilterChanged;

        public BaseAutoSuggestRecyclerViewLookupAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            Context = context;
            Lookup = lookup;
            ConfigurationContext = configContext;
            // Default of 50 rows per query; a PageSize of zero or less makes NumberOfPages return
            // 1.
            PageSize = 50;
            CurrentPageIndex = 0;

        }

        protected override IEnumerable<TEntity> GetDataSource()
        {
            // Without a lookup, or without text when text is required, there is nothing to query,
            // so the total is also zeroed.
            if (Lookup == null || (!AllowNoTextFilter && TextFilter == null))
            {
                TotalEntities = 0;
                return Enumerable.Empty<TEntity>();
            }

            // Without a filter change, the rows already held are kept and the new page is unioned
            // after them, so pages accumulate as the user scrolls.
            var oldData = Items ?? Enumerable.Empty<TEntity>();
            if (hasFilterChanged)
            {
                // A new filter invalidates the previous rows, and the count is taken before the
                // page query.
                oldData = Enumerable.Empty<TEntity>();
                TotalEntities = PerformLookupCount();
                hasFilterChanged = false;
            }
            // The offset is the page index times PageSize: page 2 with PageSize 50 skips 100 rows
            // and asks for 50. Union also drops rows that are equal under TEntity's default
            // equality.
            return oldData.Union(PerformLookup(PageSize, CurrentPageIndex * PageSize));
        }

        protected virtual int PerformLookupCount()
        {
            // Uses the same merged filters as PerformLookup, so the total matches the data being
            // paged.
            return Lookup.GetLookupCount<TEntity>(ConfigurationContext, EntityFilters.ToArray());
        }

        protected virtual IEnumerable<TEntity> PerformLookup(int entityCount, int step)
        {
            return Lookup.GetLookupData<TEntity>(ConfigurationContext, entityCount, step, EntityFilters.ToArray());
        }

        private IEnumerable<IEntityPredicateExpression> GetEntityFilters()
        {
            // Starts from an empty sequence and unions the text filters and then the static
            // filters, substituting an empty sequence when either source returns null.
            return Enumerable.Empty<IEntityPredicateExpression>().Union(GetAutoSuggestFilters(TextFilter) ?? Enumerable.Empty<IEntityPredicateExpression>())
                .Union(GetStaticFilters(ConfigurationContext) ?? Enumerable.Empty<IEntityPredicateExpression>());
        }

        /// <summary>
        /// Hook for filters that do not depend on typed text; the default adds none.
        /// </summary>
        protected virtual IEnumerable<IEntityPredicateExpression> GetStaticFilters(IConfigurationContext configContext) { return Enumerable.Empty<IEntityPredicateExpression>(); }

        bool IAutoSuggestLookupAdapter.TryExactMatchEntityByTextSuggestion(string suggestion, out string id)
        {
            // Forwards the interface call to the subclass's protected implementation.
            return TryExactMatchEntityByTextSuggestion(suggestion, out id);
        }

        protected override void OnViewClicked(TEntity entity)
        {
            // Does nothing when no handler is attached; the id comes from the subclass's
            // GetEntityId.
            if (suggestionClicked != null)
                suggestionClicked(this, new AutoSuggestEventArgs(GetEntityId(entity)));
        }

        private int GetNumberOfPages()
        {
            // Guards the division below against a zero or negative page size.
            if (PageSize <= 0)
                return 1;

            // Integer division: 120 entities with PageSize 50 give 2, and ShowPage accepts indexes
            // up to and including that value, so pages 0, 1 and 2 cover the partial third page.
            return TotalEntities / PageSize;
        }

        void IFilterable<string>.ApplyFilter(string filter)
        {
            TextFilter = filter;
            hasFilterChanged = TextFilter != null ? TextFilter.Equals(filter) : true;

            // A changed filter starts again from the first page before rebinding.
            if(hasFilterChanged)
            {
                CurrentPageIndex = 0;
                Rebind();
            }
        }

        void IPagingAdapter.ShowPage(int index)
        {
            // The check includes NumberOfPages itself; a larger index is ignored and no rebind
            // happens.
            if (index <= NumberOfPages)
            {
                CurrentPageIndex = index;
                Rebind();
            }
        }
    }
}
