/*
 * Base RecyclerView adapter: each subclass supplies a layout id, a view holder factory, a data
 * source and a log name. DataBind fills Items from GetDataSource and records any failure with
 * ApplicationUsage. It then asks for a refresh on the current activity's UI thread.
 * OnCreateViewHolder inflates the layout and routes holder clicks to the OnViewClicked hook.
 * OnBindViewHolder rebinds a holder with the item at its position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;
namespace PrineVan.Mobile.Droid.Adapters.MainViews
{
	public abstract class BaseRecyclerViewAdapter<T> : RecyclerView.Adapter, IAdapter<T>
	{
		protected abstract int ViewHolderLayoutResourceId { get; }
		protected abstract string AdapterLogName { get; }
		protected abstract BaseRecyclerViewViewHolder<T> CreateViewHolder (View view);
		protected abstract IEnumerable<T> GetDataSource ();
		protected virtual VelocityApplication VelocityApplication {
			get { return VelocityApplication.Current; }
		}
		public IEnumerable<T> Items { get; private set; }
		public override int ItemCount {
			// Items may be a lazy sequence from GetDataSource, so Count and ElementAt enumerate it
			// on each call.
			get { return Items.Count (); }
		}
		public BaseRecyclerViewAdapter () : base ()
		{
			Items = new List<T> ();
		}
		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			// Positions at or past the item count are skipped, and so are null items.
			if (position < ItemCount)
				{
				var item = Items.ElementAt (position);
				var viewHolder = holder as IRecyclerViewViewHolder<T>;
				if (item != null && viewHolder != null)
					{
					viewHolder.RebindViewHolder (item);
					OnReboundViewHolder (viewHolder, item, position);
				}
			}
		}
		protected virtual void OnReboundViewHolder (IRecyclerViewViewHolder<T> holder, T item, int position)
		{
		}
		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			// attachToRoot is false because the RecyclerView attaches the row view itself.
			View view = LayoutInflater.From (parent.Context).Inflate (ViewHolderLayoutResourceId, parent, false);
			OnViewHolderViewLayoutInflated (view, parent);
			BaseRecyclerViewViewHolder<T> viewHolder = CreateViewHolder (view);
			viewHolder.ViewClicked += ViewHolder_ViewClicked;
			return viewHolder;
		}
		public void DataBind ()
		{
			try
				{
				// If this throws, Items keeps its previous value, which starts as an empty list.
				Items = GetDataSource ();
			} catch (Exception exc)
				{
				ApplicationUsage.RecordError (exc, string.Format ("Failed to databind {0} adapter", AdapterLogName));
			}
			// The refresh is posted even after a failed load, so the list redraws with whatever
			// Items holds.
			VelocityApplication.CurrentActivity.RunOnUiThread (() => { NotifyDataSetChanged (); });
		}
		public virtual void Rebind ()
		{
			DataBind ();
		}
		protected virtual void OnViewHolderViewLayoutInflated (View view, ViewGroup parent)
		{
		}
		void ViewHolder_ViewClicked (object sender, ViewHolderEventArgs<T> e)
		{
			OnViewClicked (e.Item);
		}
		protected virtual void OnViewClicked (T item)
		{
		}
	}
}
