/*
 * Provides the base classes for the app's RecyclerView holders. The non-generic class keeps the
 * item view's Context and an application accessor. The generic class adds the bound Item, a
 * ViewClicked event raised on row taps, and a RebindViewHolder method that stores the item and
 * then calls the subclass's OnUpdateViewHolder to refresh the views.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
    public abstract class BaseRecyclerViewViewHolder : RecyclerView.ViewHolder, IRecyclerViewViewHolder
    {
        protected virtual VelocityApplication VelocityApplication { get { return VelocityApplication.Current; } }
        public Context Context { get; private set; }

        public BaseRecyclerViewViewHolder(View itemView) : base(itemView)
        {
            Context = itemView.Context;
        }

        /// <summary>
        /// Exposes the inherited ItemView through the interface.
        /// </summary>
        View IRecyclerViewViewHolder.ItemView { get { return ItemView; } }
    }

    public abstract class BaseRecyclerViewViewHolder<T> : BaseRecyclerViewViewHolder, IRecyclerViewViewHolder<T>, IRecyclerViewViewHolder, View.IOnClickListener
    {
        protected T Item { get; private set; }
        private EventHandler<ViewHolderEventArgs<T>> viewClicked;
        public event EventHandler<ViewHolderEventArgs<T>> ViewClicked
        {
            add { viewClicked += value; }
            remove { viewClicked -= value; }
        }

        /// <summary>
        /// When overridden to false, RebindViewHolder keeps the previous Item instead of storing
        /// null.
        /// </summary>
        protected virtual bool AllowNullItem { get { return true; } }
        /// <summary>
        /// This is read inside the base constructor, so an override runs before the derived
        /// constructor body. It must not depend on state that body sets.
        /// </summary>
        protected virtual bool EnableViewClicking { get { return true; } }

        public BaseRecyclerViewViewHolder(View itemView, T defaultItem = default(T)) : base(itemView)
        {
            Item = defaultItem;

            if (EnableViewClicking)
            {
                itemView.SetOnClickListener(this);
            }
        }

        /// <summary>
        /// OnUpdateViewHolder runs even when a null item was rejected, so the views are refreshed
        /// from the previously stored Item.
        /// </summary>
        public void RebindViewHolder(T item)
        {
            if (AllowNullItem || item != null)
            {
                Item = item;
            }

            OnUpdateViewHolder();
        }

        void View.IOnClickListener.OnClick(View v)
        {
            OnClick(v);
        }

        /// <summary>
        /// Unlike AttachmentViewHolder, the sender here is the clicked View rather than the holder.
        /// The event carries the current Item, which may be null.
        /// </summary>
        protected virtual void OnClick(View v)
        {
            if (viewClicked != null)
            {
                viewClicked(v, new ViewHolderEventArgs<T>(Item));
            }
        }

        /// <summary>
        /// Subclasses copy Item into their views here. This is called on every rebind.
        /// </summary>
        protected abstract void OnUpdateViewHolder();

        View IRecyclerViewViewHolder.ItemView { get { return ItemView; } }
    }
}
