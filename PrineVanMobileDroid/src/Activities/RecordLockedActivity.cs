/*
 * Shown in place of the form while a record is locked. It reads the RecordId extra, titles itself
 * from the record's workflow title and status, and listens for record sync commands. Whenever a
 * record pull, push or remove command succeeds and the locker no longer reports the target record
 * locked, it starts FormActivity for that record. NoHistory keeps this screen out of the back
 * stack, and back or up go to a new HomeActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Messaging.BroadcastReceivers;

namespace PrineVan.Mobile.Droid.Activities
{
	//IF A RECORD LOCKED ACTIVITY IS IN THE APPLICATION HISOTRY, AN ACTIVITY DISPLAYING AN ENTITY INSTANCE SHOULD NOT ALLOW NAVIGATING BACK TO IT AFTER THEY ARE LOCKED.
	[Activity(
		NoHistory = true)]
	public class RecordLockedActivity : BaseActivity, IAutomaticallyCloseActivity
	{
		public const string ACTIVITY_KEY = "RecordLockedActivity";

		protected override string ActivityKey => ACTIVITY_KEY;

		CommandMessageBroadcastReceiver RecordSyncReceiver;
		/// <summary>
		/// Set from the RecordId extra. The sync handler uses it both to check the lock and to open
		/// the form.
		/// </summary>
		int TargetRecordId;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.RecordLocked);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_arrow_ios_dark);

			int? id = null;

			if (Intent.Extras != null)
			{
				if (Intent.Extras.ContainsKey("RecordId"))
				{
					id = Intent.Extras.GetInt("RecordId");
				}

				RecordEntity record = null;

				if (id.HasValue)
				{
					TargetRecordId = id.Value;
					record = Repository.GetSingle<RecordEntity, int>(id.Value);
					// The title is set only for a record that exists and is not new; otherwise the
					// toolbar keeps its default title.
					if (record != null
						&& !record.IsNew())
					{
						// Formats as "Title (Status)" from the record's workflow title and status
						// strings.
						SupportActionBar.Title = string.Format("{0} ({1})", RecordEntityUtilities.GetWorkflowTitleString(record), RecordEntityUtilities.GetWorkflowStatusString(record));
					}
				}
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			RecordSyncReceiver = new CommandMessageBroadcastReceiver(Mobile.Core.CommandQueue.Command.PullRecordCommand.COMMAND_KEY, Mobile.Core.CommandQueue.Command.PushRecordCommand.COMMAND_KEY, Mobile.Core.CommandQueue.Command.RemoveRecordCommand.COMMAND_KEY);

			// A success of any of the three command kinds triggers the check, not only one for
			// this record; the lock state decides whether the form opens.
			RecordSyncReceiver.CommandSucceeded += (a, b) =>
			{
				if (!ApplicationRecordLocker.Instance.IsLocked(TargetRecordId, RecordLockPerspective.Record))
				{
					//If the record that was syncing is the same one that we are looking at, move on to the form.
					Intent intent = new Intent(this, typeof(FormActivity));
					intent.PutExtra("RecordId", TargetRecordId);
					StartActivity(intent);
				}
			};

			IntentFilter actions = new IntentFilter();
			actions.AddAction(CommandMessageBroadcastReceiver.COMMAND_SUCCEEDED_KEY);

			// Command state changes are sent through the local broadcast manager (MessageSender).
			Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).RegisterReceiver(RecordSyncReceiver, actions);
		}

		protected override void OnStop()
		{
			// Pairs with the registration in OnStart, on the same local broadcast manager.
			Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).UnregisterReceiver(RecordSyncReceiver);

			base.OnStop();
		}

		

		/// <summary>
		/// Only the up button is handled. Any other item returns false.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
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
		/// Starts HomeActivity with NewTask and finishes this screen, so back and up both lead
		/// home.
		/// </summary>
		private void HandleReturnHome()
		{
			var intent = new Intent(this, typeof(HomeActivity));
			intent.AddFlags(ActivityFlags.NewTask);

			this.StartActivity(intent);
			this.Finish();
		}
	}
}
