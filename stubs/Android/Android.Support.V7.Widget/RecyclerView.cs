// Stand-in for the Android framework: Android.Support.V7.Widget recycler view, its adapter, holders and layout managers.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Support.V7.Widget
{
    /// <summary>
    /// A scrolling list: it keeps its adapter, layout manager, decorations and scroll listeners; the
    /// host's layout pass asks the adapter for holders and adds their item views as children.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        private Adapter adapter;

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
            this.adapter = adapter;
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

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }

            public void NotifyDataSetChanged()
            {
            }

            public void NotifyItemRangeInserted(int positionStart, int itemCount)
            {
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

        /// <summary>The adapter position of the first fully shown item; -1 (no position) until the host lays items out.</summary>
        public virtual int FindFirstCompletelyVisibleItemPosition()
        {
            return -1;
        }

        /// <summary>The adapter position of the last fully shown item; -1 (no position) until the host lays items out.</summary>
        public virtual int FindLastCompletelyVisibleItemPosition()
        {
            return -1;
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
