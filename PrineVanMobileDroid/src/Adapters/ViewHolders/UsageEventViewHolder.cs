/*
 * Shows one application usage event per list row as its name, local date and upper-cased type, and
 * opens an alert dialog with the full details on tap. Each row also puts the longest of five event
 * type names into textview1. That name is computed once and cached in a static field shared by all
 * holders. Assigning DataSource both stores the event and fills the row.
 */
using System;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Usage;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
	public class UsageEventViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
	{
		IApplicationUsageEvent dataSource;
		/// <summary>
		/// Virtual, so a subclass can supply another application instance for date formatting.
		/// </summary>
		protected virtual VelocityApplication VelocityApplication {
			get {
				return VelocityApplication.Current;
			}
		}
		/// <summary>
		/// Stays null until LongestUsageEventTypeString is first read, then holds the result for
		/// every instance.
		/// </summary>
		static string longestStatusString;

		public IApplicationUsageEvent DataSource {
			get {
				return this.GetDataSource();
			}
			set {
				this.SetDataSource(value);
			}
		}

		protected TextView UsageDateTextView { get; private set; }

		protected TextView UsageNameTextView { get; private set; }

		protected TextView UsageTypeTextView { get; private set; }

		public UsageEventViewHolder(View itemView)
			: base(itemView)
		{
			this.UsageDateTextView = itemView.FindViewById<TextView>(Resource.Id.usage_date_textview);
			this.UsageNameTextView = itemView.FindViewById<TextView>(Resource.Id.usage_name_textview);
			this.UsageTypeTextView = itemView.FindViewById<TextView>(Resource.Id.usage_type_textview);
			TextView txt = itemView.FindViewById<TextView>(Resource.Id.textview1);
			txt.Text = UsageEventViewHolder.LongestUsageEventTypeString;
			itemView.SetOnClickListener(this);
		}

		protected IApplicationUsageEvent GetDataSource()
		{
			return dataSource;
		}

		/// <summary>
		/// Expects a non-null event, whose members are read at once. The date is converted to local
		/// time before formatting.
		/// </summary>
		protected void SetDataSource(IApplicationUsageEvent usageEvent)
		{
			this.dataSource = usageEvent;
			this.UsageNameTextView.Text = usageEvent.Name;
			this.UsageDateTextView.Text = VelocityApplication.FormatDateTime(usageEvent.EventDate.ToLocalTime());
			this.UsageTypeTextView.Text = usageEvent.EventType.ToString().ToUpperInvariant();
		}

		#region View.IOnClickListener implementation

		/// <summary>
		/// Inflates a fresh detail layout on every tap and fills it from the bound event, adding
		/// the context and description the row does not show. The OK handler is empty, so the
		/// button only closes the dialog.
		/// </summary>
		public void OnClick(View v)
		{
			var view = Android.Views.LayoutInflater.From(v.Context).Inflate(
				Resource.Layout.fragment_usage_detail, null);
			view.FindViewById<TextView>(Resource.Id.usage_type_textview).Text = this.dataSource.EventType.ToString().ToUpperInvariant();
			view.FindViewById<TextView>(Resource.Id.usage_name_textview).Text = this.dataSource.Name;
			view.FindViewById<TextView>(Resource.Id.usage_date_textview).Text = VelocityApplication.FormatDateTime(this.dataSource.EventDate.ToLocalTime());
			view.FindViewById<TextView>(Resource.Id.usage_class_textview).Text = this.dataSource.Context;
			view.FindViewById<TextView>(Resource.Id.usage_message_textview).Text = this.dataSource.Description;

			var alert = new AlertDialog.Builder(v.Context)
				.SetTitle("Usage")
				.SetView(view)
				.SetPositiveButton(Resource.String.ok, 
					(object sender, Android.Content.DialogClickEventArgs e) => {})
				.Create();

			// Create dialog LayoutParams
			Android.Views.WindowManagerLayoutParams lpAlert = new Android.Views.WindowManagerLayoutParams();
			// Copy the alert dialog window attributes to new layout parameter instance
			lpAlert.CopyFrom(alert.Window.Attributes);
			// Set alert dialog width equal to mobile screen width
			lpAlert.Width = Android.Views.ViewGroup.LayoutParams.MatchParent;
			// Set alert dialog height to wrap its content
			lpAlert.Height = Android.Views.ViewGroup.LayoutParams.WrapContent;
			lpAlert.DimAmount = 0.5f;
			alert.Show();
			// Set the alert dialog window width and height
			alert.Window.Attributes = lpAlert;
			// Set alert dialogs background dim amount.
			alert.Window.AddFlags(Android.Views.WindowManagerFlags.DimBehind);
		}

		#endregion

		/// <summary>
		/// Computes the value on the first read and returns the cached string after that.
		/// </summary>
		public static string LongestUsageEventTypeString
		{
			get
			{
				if(longestStatusString == null)
				{
					longestStatusString = UsageEventViewHolder.GetLongestUsageEventTypeString();
				}
				return longestStatusString;
			}
		}

		/// <summary>
		/// The strict greater-than keeps the first of equal lengths. UnhandledException has 18
		/// characters against 4 or 5 for the others, so it is returned, in its original case.
		/// </summary>
		static string GetLongestUsageEventTypeString()
		{
			string longest = null;
			foreach(string str in new string[] { ApplicationUsageEventType.UnhandledException.ToString(), 
												 ApplicationUsageEventType.Debug.ToString(), 
												 ApplicationUsageEventType.Error.ToString(), 
												 ApplicationUsageEventType.Info.ToString(), 
												 ApplicationUsageEventType.Warn.ToString() })
			{
				if(longest == null
				   || str.Length > longest.Length)
				{
					longest = str;

				}
			}
			return longest;
		}
	}
}
