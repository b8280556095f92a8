/*
 * Auto-suggest lookup adapter combining paging and string filtering with a RecyclerView adapter,
 * an item count, a suggestion-click event and an exact-match attempt that returns an id.
 */
using System;
using Android.Support.V7.Widget;
using PrineVan.Mobile.Core.Context;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Adapters.Lookup.AutoSuggest
{
    public interface IAutoSuggestLookupAdapter : IPagingAdapter, IFilterable<string>
    {
        RecyclerView.Adapter RecyclerViewAdapter { get; }

        int ItemCount { get; }

        void DataBind();
        bool TryExactMatchEntityByTextSuggestion(string suggestion, out string id);
        event EventHandler<AutoSuggestEventArgs> SuggestionClicked;
    }
}
