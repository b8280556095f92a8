/*
 * Shows the records of one category, named by the Category and CategoryTitle intent extras, in a
 * recycler view driven by CategoryRecordsAdapter. The adapter's RecordsFound and NoRecords events
 * switch between the list layout and the empty layout. Its RecordClicked event opens either the
 * form or the locked-record screen. Pull-to-refresh, status filter choices and record sync
 * broadcasts received between OnStart and OnStop all end in Adapter.Rebind, so the list reloads
 * through that one path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Support.V7.Content;
using Android.Support.V7.Widget;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V4.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.Content.Res;
using Android.Support.V4.Graphics;
using Android.Views;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Adapters.MainViews;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Droid.Messaging.BroadcastReceivers;

namespace PrineVan.Mobile.Droid.Activities
{
	[Activity(
		ParentActivity = typeof(HomeActivity)
	)]
	public class CategoryRecordsActivity : BaseMainActivity
	{
		public const string ACTIVITY_KEY = "CategoryRecordsActivity";

		protected override string ActivityKey => ACTIVITY_KEY;

		protected override int ContentViewResourceId => Resource.Layout.My_check_list;

		protected override MainActivityType TypeMainActivity => MainActivityType.Other;

		/// <summary>
		/// Created again in each OnStart and unregistered in OnStop; its handlers rebind the list
		/// when a record pull, push or remove command is running or has succeeded.
		/// </summary>
		CommandMessageBroadcastReceiver RecordSyncReceiver;

		protected RecyclerView RecyclerViewRecords { get; private set; }
		protected CategoryRecordsAdapter Adapter { get; private set; }
		protected LinearLayout LayoutRecords { get; private set; }
		protected RelativeLayout LayoutNoRecords { get; private set; }
		protected LinearLayout Filter { get; private set; }
		protected RotatedTextView FilterText { get; private set; }
		/// <summary>
		/// Status filters as key and display-text pairs. When it is not empty, index 0 is the "Any"
		/// entry with an empty key, so the positions in the filter dialog map directly onto this
		/// list.
		/// </summary>
		protected IList<KeyValuePair<string, string>> AvailableFilters { get; private set; }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_arrow_ios_dark);

			// Both stay null when the intent has no extras or lacks the key; a null title formats
			// as empty text in the action bar title.
			string category = null;
			string title = null;

			if (Intent.Extras != null)
			{
				if (Intent.Extras.ContainsKey("Category"))
				{
					category = Intent.Extras.GetString("Category");
				}

				if (Intent.Extras.ContainsKey("CategoryTitle"))
				{
					title = Intent.Extras.GetString("CategoryTitle");
				}
			}

			SupportActionBar.Title = string.Format(Resources.GetString(Resource.String.My_check_list_Title_Fmt), title);

			LayoutRecords = FindViewById<LinearLayout>(Resource.Id.layoutRecords);
			LayoutNoRecords = FindViewById<RelativeLayout>(Resource.Id.layoutNoRecords);
			Filter = FindViewById<LinearLayout>(Resource.Id.control_header_filter);
			FilterText = FindViewById<RotatedTextView>(Resource.Id.control_header_filter_text);

			// The event handlers are attached before DataBind below, so the result of the first
			// bind can already reach the layouts.
			Adapter = new CategoryRecordsAdapter(category);
			Adapter.RecordClicked += Adapter_RecordClicked;
			Adapter.RecordsFound += Adapter_RecordsFound;
			Adapter.NoRecords += Adapter_NoRecords;

			var layoutManager = new LinearLayoutManager(this);

			RecyclerViewRecords = FindViewById<RecyclerView>(Resource.Id.recyclerViewCategoryRecords);
			RecyclerViewRecords.SetLayoutManager(layoutManager);
			RecyclerViewRecords.SetAdapter(Adapter);
			RecyclerViewRecords.AddOnScrollListener(new InfiniteRecyclerViewOnScrollListener(layoutManager, 100));

			var swipeRefresh = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
			// Queues a PullResponsibilitiesCommand and rebinds at once from stored data; the
			// refresh indicator is cleared without waiting for the queued command to finish.
			swipeRefresh.Refresh += (a, b) =>
			{
				CommandRegistrar.RegisterCommand(new PullResponsibilitiesCommand());
				// On Lollipop and older the recycler view is invalidated before each rebind; newer
				// versions skip this step.
				if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
				{
					RecyclerViewRecords.Invalidate();
				}
				Adapter.Rebind();
				swipeRefresh.Refreshing = false;
			};

			// The first bind happens only when the application context is set; otherwise the list
			// stays unbound until a refresh or a sync rebind.
			if (VelocityApplication.Context != null)
			{
				Adapter.DataBind();
			}

			// Must run after the adapter exists, because the statuses come from it.
			SetAvailableFilters();

			// The dialog lists the display values of AvailableFilters in order, so the position
			// passed to Filter_Click indexes that same list.
			Filter.Click += (a, b) =>
			{

				new Android.Support.V7.App.AlertDialog.Builder(this)
					.SetItems(
						AvailableFilters
							.Select(s => s.Value)
							.ToArray(),
						Filter_Click)
					.Show();
			};

			UserActions.RecordTodoEvent("MyToDOs Viewed", category);
		}

		
		protected override void OnStart()
		{
			base.OnStart();

			// Running notifications rebind as well as succeeded ones, so the list also updates
			// while a sync is in progress.
			RecordSyncReceiver = new PrineVan.Mobile.Droid.Messaging.BroadcastReceivers.CommandMessageBroadcastReceiver(PullRecordCommand.COMMAND_KEY, PushRecordCommand.COMMAND_KEY, RemoveRecordCommand.COMMAND_KEY);
			RecordSyncReceiver.CommandSucceeded += (a, b) =>
			{
				if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
				{
					RecyclerViewRecords.Invalidate();
				}
				Adapter.Rebind();
			};
			RecordSyncReceiver.CommandRunning += (a, b) =>
			{
				if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
				{
					RecyclerViewRecords.Invalidate();
				}
				Adapter.Rebind();
			};

			IntentFilter actions = new IntentFilter();
			actions.AddAction(CommandMessageBroadcastReceiver.COMMAND_SUCCEEDED_KEY);
			actions.AddAction(CommandMessageBroadcastReceiver.COMMAND_RUNNING_KEY);

			// The manager is taken from the application context and kept in the field, so OnStop
			// unregisters from the same instance.
			Context context = Android.App.Application.Context;
			broadcastManager = LocalBroadcastManager.GetInstance(context);

			broadcastManager.RegisterReceiver(RecordSyncReceiver, actions);
		}

		LocalBroadcastManager broadcastManager;

		protected override void OnStop()
		{
			// The null-conditional call skips unregistering while the field has not been set.
			broadcastManager?.UnregisterReceiver(RecordSyncReceiver);
			base.OnStop();
		}


		/// <summary>
		/// Shows the filter control only when at least two statuses exist. Example: statuses [Open,
		/// Closed] become [Any, Open, Closed] and the control is shown. A single status, a null
		/// result or an exception from the adapter gives an empty list and hides the control.
		/// </summary>
		private void SetAvailableFilters()
		{
			IList<KeyValuePair<string, string>> availableStatuses = null;

			try
			{
				availableStatuses = Adapter.GetAvailableStatuses();
			}
			catch (Exception ex)
			{
				ApplicationUsage.RecordError(ex, "Unable to determine available statuses");
				// A failure is recorded and then handled the same way as having no statuses.
				availableStatuses = null;
			}


			//"Any" option + at least one more.
			if (availableStatuses != null && availableStatuses.Count > 1)
			{
				// Inserts into the list the adapter returned, rather than into a copy.
				availableStatuses.Insert(0, new KeyValuePair<string, string>(string.Empty, Resources.GetString(Resource.String.My_check_list_Any)));

				AvailableFilters = availableStatuses;
				AndroidControlUtility.SetVisible(Filter);
			}
			else
			{
				AvailableFilters = Enumerable.Empty<KeyValuePair<string, string>>().ToList();
				AndroidControlUtility.SetVisible(Filter, false);
			}
		}

		private void Filter_Click(object sender, DialogClickEventArgs args)
		{
			// Position 0 ("Any") and any position outside the list clear the filter and restore
			// the neutral styling. Positions 1 to Count-1 apply that entry's key and switch to the
			// highlighted styling.
			if (args.Which > 0 && args.Which < AvailableFilters.Count)
			{
				Adapter.ApplyStatusFilter(AvailableFilters[args.Which].Key);

				Filter.SetBackgroundResource(Resource.Drawable.button_background);

				FilterText.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.task_select_text_color)));
			}
			else
			{
				Adapter.ApplyStatusFilter(null);
				Filter.SetBackgroundResource(Resource.Drawable.velocity_no_transition_background);
				FilterText.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.hint_text_color_dark_big)));
			}

			//Rebind adapter here so that loading wheel appears before fetching of data.
			Adapter.Rebind();
		}

		/// <summary>
		/// A null item does nothing. Otherwise the record opens in FormActivity, or in
		/// RecordLockedActivity when the locker reports it locked; both receive the RecordId extra.
		/// </summary>
		private void Adapter_RecordClicked(object sender, Mobile.Droid.Adapters.ViewHolders.ViewHolderEventArgs<RecordEntity> e)
		{
			RecordEntity record = e.Item;

			if (record != null)
			{
				Intent intent = null;

				if (!ApplicationRecordLocker.Instance.IsLocked(record.RecordId, RecordLockPerspective.Record))
				{
					intent = new Intent(this, typeof(FormActivity));
				}
				else
				{
					intent = new Intent(this, typeof(RecordLockedActivity));
				}

				intent.PutExtra("RecordId", record.RecordId);
				StartActivity(intent);
			}
		}

		private void Adapter_RecordsFound(object sender, EventArgs e)
		{
			// The visibility changes are posted to the UI thread, so the adapter can raise these
			// events from any thread.
			RunOnUiThread(() =>
			{
				AndroidControlUtility.SetVisible(LayoutRecords);
				AndroidControlUtility.SetVisible(LayoutNoRecords, false);
			});
		}

		private void Adapter_NoRecords(object sender, EventArgs e)
		{
			RunOnUiThread(() =>
			{
				AndroidControlUtility.SetVisible(LayoutRecords, false);
				AndroidControlUtility.SetVisible(LayoutNoRecords);
			});
		}		
	}
}
