/*
 * Watches a RecyclerView for scrolling. It asks a paging adapter for the next page when the end of
 * the list is near, and raises events when the top item comes back into view or the user scrolls
 * down past the first rows. A loading flag together with the last seen item count makes sure only
 * one page is requested until new items arrive.
 */
using Android.Support.V7.Widget;
using System;
using PrineVan.Mobile.Droid.Adapters;

namespace PrineVan.Mobile.Droid.Controls.Widget
{
    public class InfiniteRecyclerViewOnScrollListener : RecyclerView.OnScrollListener
    {
        protected int PreviousTotal { get; private set; }

        protected int LoadNextPageThreshold { get; private set; }

        protected int ScrollingDownThreshold { get; private set; }

        protected LinearLayoutManager LinearLayoutManager { get; private set; }

        /// <summary>
        /// Starts as true, so the first page must arrive and push the count above PreviousTotal
        /// before any next-page request.
        /// </summary>
        private bool loading = true;

        public event EventHandler TopItemVisible;

        public event EventHandler ScrolledDown;

        public InfiniteRecyclerViewOnScrollListener(LinearLayoutManager linearLayoutManager, int loadNextPageThreshold = 5)
        {
            LinearLayoutManager = linearLayoutManager;
            PreviousTotal = 0;
            LoadNextPageThreshold = loadNextPageThreshold;
            ScrollingDownThreshold = 2;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            var pagingAdapter = recyclerView.GetAdapter() as IPagingAdapter;
            // Completely visible positions are -1 when no item is fully shown.
            var lastVisibleItem = LinearLayoutManager.FindLastCompletelyVisibleItemPosition();
            var firstVisibleItem = LinearLayoutManager.FindFirstCompletelyVisibleItemPosition();

            if (pagingAdapter != null)
            {
                var totalItemCount = LinearLayoutManager.ItemCount;

                // A grown item count means the requested page has arrived, so requests are allowed
                // again.
                if (loading && (totalItemCount > PreviousTotal))
                {
                    loading = false;
                    PreviousTotal = totalItemCount;
                }

                // With a threshold of 5 and 20 items, last index 15 gives 20, which does not
                // trigger. Index 16 gives 21 > 20, which requests the next page.
                if (!loading && lastVisibleItem + LoadNextPageThreshold > totalItemCount)
                {
                    pagingAdapter.ShowPage(pagingAdapter.CurrentPageIndex + 1);
                    // Blocks further requests until the item count grows.
                    loading = true;
                }
            }

            // Fires while scrolling up whenever item 0 is fully visible, so it can fire many times
            // during one gesture.
            if (dy < 0 && firstVisibleItem == 0 && TopItemVisible != null)
            {
                TopItemVisible(recyclerView, EventArgs.Empty);
            }

            // Fires on every downward scroll step once the first fully visible index is at least
            // 2.
            if (dy > 0 && firstVisibleItem >= ScrollingDownThreshold && ScrolledDown != null)
            {
                ScrolledDown(recyclerView, EventArgs.Empty);
            }
        }
    }
}
