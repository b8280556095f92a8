// Stand-in for the Android framework: Android.Widget adapters and adapter views.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        /// <summary>The adapter views that show this adapter.</summary>
        internal readonly List<AdapterView> Observers = new List<AdapterView>();

        public abstract int Count { get; }

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>The views that show the adapter lay their items out again.</summary>
        public virtual void NotifyDataSetChanged()
        {
            lock (Observers)
            {
                Observers.ForEach(o => o.RequestItems());
            }
        }
    }

    /// <summary>Holds a list of items and shows each one's text in a view inflated from its layout.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        internal readonly List<object> Items = new List<object>();
        private readonly Context context;
        private readonly int resource;
        private readonly int textViewResourceId;

        internal ArrayAdapter(Context context, int resource, int textViewResourceId)
        {
            this.context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
        }

        public override int Count => Items.Count;

        /// <summary>
        /// Unlike Android's ArrayAdapter, which calls NotifyDataSetChanged after clearing, this
        /// stub does not notify, so adapter views keep their item views until something else
        /// requests a layout.
        /// </summary>
        public virtual void Clear()
        {
            Items.Clear();
        }

        /// <summary>As Android: the item's text goes into the row (or into its text view with the given id).</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            // Android throws when the row is not a TextView or has no view with the given id; this
            // stub instead leaves the row's text unset and returns the row.
            TextView text = textViewResourceId == 0 ? view as TextView : view?.FindViewById<TextView>(textViewResourceId);
            if (text != null)
            {
                text.Text = Items[position]?.ToString();
            }
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, 0)
        {
            AddAll(objects);
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId)
        {
            AddAll(objects);
        }

        /// <summary>
        /// This adds the items without notifying the adapter views, unlike Android's AddAll, which
        /// calls NotifyDataSetChanged.
        /// </summary>
        public void AddAll(ICollection<T> collection)
        {
            foreach (T item in collection)
            {
                Items.Add(item);
            }
        }
    }

    /// <summary>A view whose children are the items of its adapter, laid out on the main thread after each change.</summary>
    public abstract class AdapterView : ViewGroup
    {
        private bool itemsRequested;

        protected AdapterView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal abstract IAdapter Items { get; }

        /// <summary>Queues a layout of the items, once.</summary>
        internal void RequestItems()
        {
            if (!itemsRequested)
            {
                itemsRequested = true;
                MainThread.Post(LayoutItems);
            }
        }

        /// <summary>Makes the item views (all of them; the stand-in's screen has no end).</summary>
        internal virtual void LayoutItems()
        {
            itemsRequested = false;
            RemoveAllViews();
            for (int position = 0; Items != null && position < Items.Count; position++)
            {
                AddView(Items.GetView(position, null, this));
            }
        }

        internal void OnItemSelected(int position)
        {
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        private T adapter;

        protected AdapterView(Context context) : base(context)
        {
        }

        public virtual T Adapter
        {
            get
            {
                return adapter;
            }
            set
            {
                Observe(adapter, false);
                adapter = value;
                Observe(adapter, true);
                RequestItems();
            }
        }

        internal override IAdapter Items => adapter;

        private void Observe(T observed, bool add)
        {
            if (observed is BaseAdapter baseAdapter)
            {
                lock (baseAdapter.Observers)
                {
                    baseAdapter.Observers.Remove(this);
                    if (add)
                    {
                        baseAdapter.Observers.Add(this);
                    }
                }
            }
        }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        internal int SelectedPosition = -1;

        protected AbsSpinner(Context context) : base(context)
        {
        }

        /// <summary>Selects the item; a new selection raises ItemSelected, as in Android.</summary>
        public virtual void SetSelection(int position, bool animate)
        {
            if (position != SelectedPosition)
            {
                SelectedPosition = position;
                OnItemSelected(position);
            }
        }
    }

    /// <summary>Shows the selected item (the first once it has items); a click opens the list of items to choose from.</summary>
    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
        }

        internal override void LayoutItems()
        {
            base.LayoutItems();
            SetSelection(ChildCount > 0 && SelectedPosition < 0 ? 0 : SelectedPosition, false);
        }

        public override void SetSelection(int position, bool animate)
        {
            base.SetSelection(position, animate);
            for (int i = 0; i < ChildCount; i++)
            {
                GetChildAt(i).Visibility = i == SelectedPosition ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        internal override bool PerformClick()
        {
            string[] items = new string[ChildCount];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = (GetChildAt(i) as TextView)?.Text ?? GetChildAt(i).FindViewById<TextView>(Android.Resource.Id.Text1)?.Text ?? Adapter.GetView(i, null, this).ToString();
            }
            new Android.App.AlertDialog.Builder(Context).SetSingleChoiceItems(items, SelectedPosition, (sender, e) =>
            {
                SetSelection(e.Which, false);
                ((Android.App.Dialog)sender).Close();
            }).Show();
            return true;
        }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context)
        {
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public virtual int DividerHeight { get; set; }
    }
}
