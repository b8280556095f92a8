// Stand-in for the Android framework: Android.Support.V7.Widget recycler view, its adapter, holders and layout managers.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.Support.V7.Widget
{
    /// <summary>
    /// A scrolling list: it keeps its adapter, layout manager, decorations and scroll listeners; after
    /// each change of the adapter a layout pass on the main thread asks the adapter for a holder per
    /// item (up to MaxItems) and adds their item views as children. The screen shows ScreenItems
    /// items from the scroll position on.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        internal const int MaxItems = 100;

        /// <summary>How many items fit on the screen at once.</summary>
        internal const int ScreenItems = 10;

        /// <summary>The adapter position of the first item on the screen.</summary>
        internal int FirstShown;

        private Adapter adapter;
        private bool itemsRequested;

        internal readonly List<ItemDecoration> ItemDecorations = new List<ItemDecoration>();
        internal readonly List<OnScrollListener> ScrollListeners = new List<OnScrollListener>();
        internal LayoutManager Layout;

        public RecyclerView(Context context) : base(context)
        {
        }

        public virtual void AddItemDecoration(ItemDecoration decor)
        {
            ItemDecorations.Add(decor);
        }

        public virtual void AddOnScrollListener(OnScrollListener listener)
        {
            ScrollListeners.Add(listener);
        }

        public virtual Adapter GetAdapter()
        {
            return adapter;
        }

        public virtual void SetAdapter(Adapter adapter)
        {
            this.adapter?.Observe(this, false);
            this.adapter = adapter;
            FirstShown = 0;
            adapter?.Observe(this, true);
            RequestItems();
        }

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            if (Layout != null)
            {
                Layout.Recycler = null;
            }
            Layout = layout;
            if (layout != null)
            {
                layout.Recycler = this;
            }
        }

        public virtual void SmoothScrollToPosition(int position)
        {
        }

        /// <summary>The user scrolls down to the last item; the scroll listeners hear of it (dy in items).</summary>
        internal void ScrollToEnd()
        {
            int first = Math.Max(0, (adapter?.ItemCount ?? 0) - ScreenItems);
            int dy = first - FirstShown;
            FirstShown = first;
            if (dy != 0)
            {
                new List<OnScrollListener>(ScrollListeners).ForEach(listener => listener.OnScrolled(this, 0, dy));
            }
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height)
        {
            return new LayoutParams(width, height);
        }

        /// <summary>Queues a layout pass, once.</summary>
        internal void RequestItems()
        {
            if (!itemsRequested)
            {
                itemsRequested = true;
                MainThread.Post(LayoutItems);
            }
        }

        /// <summary>Lays out up to MaxItems items, from the scroll position on (the last MaxItems near the end).</summary>
        private void LayoutItems()
        {
            itemsRequested = false;
            RemoveAllViews();
            int count = adapter?.ItemCount ?? 0;
            int first = Math.Max(0, Math.Min(FirstShown, count - MaxItems));
            for (int position = first; position < Math.Min(count, first + MaxItems); position++)
            {
                ViewHolder holder = adapter.OnCreateViewHolder(this, 0);
                adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            private readonly List<RecyclerView> observers = new List<RecyclerView>();

            public abstract int ItemCount { get; }

            /// <summary>The recycler views that show the adapter lay their items out again.</summary>
            public void NotifyDataSetChanged()
            {
                lock (observers)
                {
                    observers.ForEach(o => o.RequestItems());
                }
            }

            public void NotifyItemRangeInserted(int positionStart, int itemCount)
            {
                NotifyDataSetChanged();
            }

            internal void Observe(RecyclerView view, bool add)
            {
                lock (observers)
                {
                    observers.Remove(view);
                    if (add)
                    {
                        observers.Add(view);
                    }
                }
            }

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; set; }
        }

        /// <summary>Positions the items; it reads the item count from the adapter of its recycler view.</summary>
        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView Recycler;

            public virtual bool AutoMeasureEnabled { get; set; }

            public virtual int ItemCount => Recycler?.GetAdapter()?.ItemCount ?? 0;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
            }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }
        }

        public class State : Java.Lang.Object
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
            AutoMeasureEnabled = true;
        }

        internal int Orientation { get; }

        internal bool ReverseLayout { get; }

        /// <summary>The adapter position of the first fully shown item; -1 (no position) without items.</summary>
        public virtual int FindFirstCompletelyVisibleItemPosition()
        {
            return ItemCount == 0 ? -1 : Math.Min(Recycler.FirstShown, ItemCount - 1);
        }

        /// <summary>The adapter position of the last fully shown item; -1 (no position) without items.</summary>
        public virtual int FindLastCompletelyVisibleItemPosition()
        {
            return Math.Min(Recycler?.FirstShown + RecyclerView.ScreenItems ?? 0, ItemCount) - 1;
        }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            SpanCount = spanCount;
        }

        internal int SpanCount { get; }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }
    }
}
