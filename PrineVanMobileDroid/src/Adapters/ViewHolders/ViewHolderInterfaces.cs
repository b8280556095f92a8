/*
 * View holder contracts: one pairs a progress bar with a data view, and the RecyclerView holder
 * exposes its context and item view, with a typed variant that acts as a click listener and
 * rebinds to new items.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
    public interface IProgressViewHolder
    {
        ProgressBar ProgressBar { get; }

        View DataView { get; }
    }

    public interface IRecyclerViewViewHolder
    {
        Context Context { get; }
        View ItemView { get; } 
    }

    public interface IRecyclerViewViewHolder<T> : IRecyclerViewViewHolder, View.IOnClickListener, IJavaObject, IDisposable
    {
        event EventHandler<ViewHolderEventArgs<T>> ViewClicked;
        void RebindViewHolder(T item);
    }
}
