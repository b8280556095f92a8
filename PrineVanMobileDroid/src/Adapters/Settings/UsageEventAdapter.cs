/*
 * Lists usage events from the application's Monitor in a RecyclerView, newest first, and binds
 * each row through UsageEventViewHolder.
 */
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;

namespace PrineVan.Mobile.Droid.Adapters.Settings
{
	public class UsageEventAdapter : RecyclerView.Adapter
	{
		protected virtual VelocityApplication VelocityApplication
		{
			get
			{
				return VelocityApplication.Current;
			}
		}

		public override int ItemCount
		{
			get
			{
				return VelocityApplication.Monitor.Count();
			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			if (holder is UsageEventViewHolder viewHolder)
			{
				// The sort is redone on every bind, so position 0 maps to the event with the
				// latest EventDate. ItemCount reads the same Monitor, so positions stay in range
				// as long as the Monitor does not change.
				viewHolder.DataSource = VelocityApplication.Monitor.OrderByDescending(e => e.EventDate).ElementAt(position);
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			return new UsageEventViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.UsageEventDetailItem, parent, false));
		}
	}
}
