/*
 * Shows the user's record history in a vertical list and refreshes it when a record push command
 * finishes. OnCreate builds the list and binds the adapter. OnStart registers a local broadcast
 * receiver that holds that same adapter, and OnStop removes it, so updates arrive only while the
 * screen is started. The receiver turns each command message into a database lookup and rebinds
 * the adapter only for push-record commands, whether they succeeded or failed.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using System;
using Android.Support.V4.Widget;
using Android.Content;
using PrineVan.Mobile.Droid.Adapters.MainViews;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(Label = "@string/Navigation_History_Text", Theme = "@style/PrineVan.Home")]
    public class HistoryActivity : BaseMainActivity
    {
        public const string ACTIVITY_KEY = "HistoryActivity";

        protected override string ActivityKey => ACTIVITY_KEY;

        protected override int ContentViewResourceId => Resource.Layout.HistoryView;

        protected override MainActivityType TypeMainActivity => MainActivityType.History;

        /// <summary>
        /// Replaced with a new instance on every OnStart. It stays null until the first start,
        /// which is why OnStop checks it before unregistering.
        /// </summary>
        private RecordEventBroadcastReceiver RecordEventReceiver;

        private HistoryRecordGroupingAdapter historyAdapter;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.RecyclerViewHistory);
            var layoutManager = new LinearLayoutManager (this) { AutoMeasureEnabled = true };
            recyclerView.SetLayoutManager (layoutManager);

            // Created here, before OnStart runs, because the receiver built in OnStart is handed
            // this adapter.
            historyAdapter = new HistoryRecordGroupingAdapter();
            recyclerView.SetAdapter (historyAdapter);

            var swipeRefreshHistory = FindViewById<SwipeRefreshLayout> (Resource.Id.swipeRefreshHistory);

            // A pull-to-refresh only asks the list to redraw from the adapter's current data and
            // clears the spinner at once. It does not call Rebind the way the broadcast receiver
            // does.
            swipeRefreshHistory.Refresh += (a, b) => 
            {
                historyAdapter.NotifyDataSetChanged();
                swipeRefreshHistory.Refreshing = false;
            };

            // Without the application object no initial bind happens, and the list stays empty
            // until a push command triggers Rebind.
            if (VelocityApplication != null)
            {
                historyAdapter.DataBind();
            }
        }

        protected override void OnStart ()
        {
            base.OnStart ();

            var intentFilter = new IntentFilter();
            // Both outcomes are listened for, so the list is rebound whether a push succeeds or
            // fails.
            intentFilter.AddAction("CommandSucceeded");
            intentFilter.AddAction("CommandFailed");

            RecordEventReceiver = new RecordEventBroadcastReceiver(historyAdapter);

            // Command state changes are sent through the local broadcast manager (MessageSender);
            // the receiver is removed in OnStop.
            Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).RegisterReceiver(RecordEventReceiver, intentFilter);
        }

        protected override void OnStop()
        {
            if (RecordEventReceiver != null)
            {
                try
                {
                    // Any exception from unregistering is swallowed so that base.OnStop still
                    // runs.
                    Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).UnregisterReceiver(RecordEventReceiver);
                }
                catch (Exception) {}
            }

            base.OnStop();
        }

        class RecordEventBroadcastReceiver : BroadcastReceiver
        {
            private HistoryRecordGroupingAdapter adapter;

            public RecordEventBroadcastReceiver(HistoryRecordGroupingAdapter adapter)
            {
                this.adapter = adapter;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                // The message body carries the command's id as text. A missing, empty or
                // non-numeric value is dropped: "42" leads to a lookup of command 42, while "abc"
                // does nothing.
                var messageContent = intent.GetStringExtra ("MessageContent");

                int commandId;

                if (!string.IsNullOrEmpty(messageContent) && int.TryParse(messageContent, out commandId))
                {
                    // If no row is found for this id, the message is ignored.
                    var command = Repository.GetSingle<CommandEntity, int>(commandId);

                    // Other command types that share these broadcast actions are ignored.
                    if (command != null && command.CommandType == "PushRecordCommand")
                    {
                        adapter.Rebind();
                    }
                }
            }
        }
    }
}
