// Stand-in for the Android framework: Android.Widget adapters and adapter views.
using System;
using System.Collections.Generic;
using Android.Content;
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
        public abstract int Count { get; }

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual void NotifyDataSetChanged()
        {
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

        public virtual void Clear()
        {
            Items.Clear();
        }

        /// <summary>As Android: the item's text goes into the row (or into its text view with the given id).</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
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

        public void AddAll(ICollection<T> collection)
        {
            foreach (T item in collection)
            {
                Items.Add(item);
            }
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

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
        protected AdapterView(Context context) : base(context)
        {
        }

        public virtual T Adapter { get; set; }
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

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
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
