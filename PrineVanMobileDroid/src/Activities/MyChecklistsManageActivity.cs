/*
 * Lists the user's checklists in a recycler view backed by MyChecklistsAdapter. The list is bound
 * once in OnCreate and rebound after pull-to-refresh, after a checklist download command succeeds
 * or fails, and after the add screen returns Ok. The sync receiver is registered in OnStart and
 * unregistered in OnStop on the same local broadcast manager. Back and up both start a new
 * SettingsActivity and finish this one instead of only popping it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.CommandQueue.Command;
using Switch = Android.Widget.Switch;

namespace PrineVan.Mobile.Droid.Activities
{
	[Activity(
		ParentActivity = typeof(SettingsActivity),
		Label = "@string/My_Checklist_Title")]

	public class MyChecklistsManageActivity : BaseActivity
	{
		public const string ACTIVITY_KEY = "MyChecklistsManageActivity";
		protected override string ActivityKey => ACTIVITY_KEY;

		/// <summary>
		/// Created again in each OnStart and filtered to the checklist download command key only.
		/// </summary>
		private PrineVan.Mobile.Droid.Messaging.BroadcastReceivers.CommandMessageBroadcastReceiver
			ChecklistSyncReceiver;

		protected TextView AddChecklistTextView { get; private set; }
		protected Adapters.MainViews.MyChecklistsAdapter Adapter { get; private set; }
		protected RecyclerView RecyclerViewMyChecklists { get; private set; }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.ListMyChecklists);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_arrow_ios_dark);

			AddChecklistTextView = FindViewById<TextView>(Resource.Id.checklists_description_add);

			RecyclerViewMyChecklists = FindViewById<RecyclerView>(Resource.Id.recyclerViewMyChecklists);
			RecyclerViewMyChecklists.SetLayoutManager(new LinearLayoutManager(this));

			// Data is bound before the adapter is attached to the recycler view.
			Adapter = new Adapters.MainViews.MyChecklistsAdapter();
			Adapter.DataBind();

			RecyclerViewMyChecklists.SetAdapter(Adapter);

			AddChecklistTextView.Click += (a, b) =>
			{
				// Request code 0. OnActivityResult ignores the code and rebinds on any Ok result.
				StartActivityForResult(typeof(MyChecklistsAddActivity), 0);
			};

			var swipeRefresh = FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
			// Rebinds from stored data and clears the indicator at once; no command is queued
			// here.
			swipeRefresh.Refresh += (a, b) =>
			{
				if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
				{
					RecyclerViewMyChecklists.Invalidate();
				}
				Adapter.Rebind();
				swipeRefresh.Refreshing = false;
			};
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Success and failure both rebind, so the list shows whatever the download left in
			// storage.
			ChecklistSyncReceiver = new PrineVan.Mobile.Droid.Messaging.BroadcastReceivers.CommandMessageBroadcastReceiver("ChecklistEntityDownloadCommand");
			ChecklistSyncReceiver.CommandSucceeded += (a, b) =>
			{
				if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
				{
					RecyclerViewMyChecklists.Invalidate();
				}
				Adapter.Rebind();
			};
			ChecklistSyncReceiver.CommandFailed += (a, b) =>
			{
				if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
				{
					RecyclerViewMyChecklists.Invalidate();
				}
				Adapter.Rebind();
			};

			IntentFilter actions = new IntentFilter();
			actions.AddAction(PrineVan.Mobile.Droid.Messaging.BroadcastReceivers.CommandMessageBroadcastReceiver.COMMAND_SUCCEEDED_KEY);
			actions.AddAction(PrineVan.Mobile.Droid.Messaging.BroadcastReceivers.CommandMessageBroadcastReceiver.COMMAND_FAILED_KEY);

			// Command state changes are sent through the local broadcast manager (MessageSender).
			Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).RegisterReceiver(ChecklistSyncReceiver, actions);
		}

		protected override void OnStop()
		{
			// Pairs with the registration in OnStart, on the same local broadcast manager.
			Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).UnregisterReceiver(ChecklistSyncReceiver);
			base.OnStop();
		}

		/// <summary>
		/// Only the up button is handled. Any other item returns false and is left unhandled.
		/// </summary>
		public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
		{
			const int ANDROID_HOME_AS_UP_ID = 16908332;

			if (item.ItemId == ANDROID_HOME_AS_UP_ID)
			{
				this.HandleReturnHome();
				return true;
			}

			return false;
		}

		public override void OnBackPressed()
		{
			this.HandleReturnHome();
		}

		/// <summary>
		/// Starts SettingsActivity with NewTask and finishes this activity, so back and up both
		/// lead to the settings screen.
		/// </summary>
		private void HandleReturnHome()
		{
			var intent = new Intent(this, typeof(SettingsActivity));
			intent.AddFlags(ActivityFlags.NewTask);

			this.StartActivity(intent);
			this.Finish();
		}

		/// <summary>
		/// Handler for end of result. If the result indicates success, rebind the checklist list
		/// </summary>
		/// <param name="requestCode">Identifier for the child activity that's ending.</param>
		/// <param name="resultCode">Result code indicating success/fail.</param>
		/// <param name="data">Intent emitted by child activity to indicate result</param>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// Cancelled or failed results leave the list unchanged.
			if (resultCode == Result.Ok && Adapter != null)
			{
				Adapter.Rebind();
			}
		}
	}
}
