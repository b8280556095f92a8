/*
 * Runs the home screen: a two-column grid of record categories, an add button, and an empty-state
 * panel that swaps in when the adapter reports no records. OnCreate wires the adapter's events and
 * binds it, then looks up the latest announcement on a pool thread and shows it on the UI thread.
 * OnStart registers two local broadcast receivers, and OnStop unregisters both. One rebinds after
 * a record is submitted or a draft changes; the other rebinds after a successful record or
 * responsibilities pull. Pulls are queued through CommandRegistrar by swipe refresh and by the
 * first empty result, and their success broadcasts drive the rebind that refills the grid.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using Android.Support.V4.Widget;
using Android.Content;
using Android.Support.V4.Content;
using PrineVan.Mobile.Droid.Adapters.MainViews;
using System.Threading;
using PrineVan.Mobile.Core.Data;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Messaging.BroadcastReceivers;
using PrineVan.Mobile.Droid.Adapters;
using Android;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Droid.Application.Announcements;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(Label = "@string/Home_Title", Theme = "@style/PrineVan.Home")]
    public class HomeActivity : BaseMainActivity
    {
        public const string ACTIVITY_KEY = "HomeActivity";

        private RecordUpdateBroadcastReceiver<IRecordGrouping> RecordUpdateReceiver;
        private LocalBroadcastManager broadcastManager;
        private CommandMessageBroadcastReceiver RecordSyncReceiver;
        /// <summary>
        /// Set once the empty-state handler has queued a pull and never cleared, so it holds for
        /// the life of this activity instance.
        /// </summary>
        private bool noRecordsPullQueued;

        protected override string ActivityKey => ACTIVITY_KEY;

        protected override int ContentViewResourceId => Resource.Layout.HomeView;

        protected override MainActivityType TypeMainActivity => MainActivityType.Home;

        protected RecyclerView RecyclerViewHome { get; private set; }

        protected HomeAdapter Adapter { get; private set; }

        protected LinearLayout LayoutCategories { get; private set; }

        protected RelativeLayout LayoutNoRecords { get; private set; }

        /// <summary>
        /// Each swipe refresh and the first empty result queue a pull from the server; the adapter
        /// is rebound at once with local data, and again when the pull broadcasts success.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            LayoutCategories = FindViewById<LinearLayout>(Resource.Id.LayoutCategories);
            LayoutNoRecords = FindViewById<RelativeLayout>(Resource.Id.LayoutNoRecords);

            var btnAdd = FindViewById<ImageView>(Resource.Id.BtnHomeAdd);
            btnAdd.Click += (a, b) => ShowAddRecordOptions();

            RecyclerViewHome = FindViewById<RecyclerView>(Resource.Id.RecyclerViewHome);
            // Two category tiles per row.
            RecyclerViewHome.SetLayoutManager(new GridLayoutManager(this, 2));

            Adapter = new HomeAdapter();
            // Handlers are attached before SetAdapter and DataBind so they are in place for the
            // first bind.
            Adapter.CategoryClicked += Adapter_CategoryClicked;
            Adapter.RecordsFound += Adapter_RecordsFound;
            Adapter.NoRecords += Adapter_NoRecords;
            RecyclerViewHome.SetAdapter(Adapter);

            var swipeRefreshHome = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshHome);

            swipeRefreshHome.Refresh += (a, b) =>
            {
                // Start record pull.
                CommandRegistrar.RegisterCommand(new PullResponsibilitiesCommand());

                // Force re-render to cover this 5.0 bug: https://code.google.com/p/android/issues/detail?id=77846
                if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
                {
                    RecyclerViewHome.Invalidate();
                }

                Adapter.Rebind();
                // The spinner is cleared straight after queuing, without waiting for the pull to
                // finish.
                swipeRefreshHome.Refreshing = false;
            };

            if (VelocityApplication.Context != null)
            {
                Adapter.DataBind();
            }

            var androidAnnouncementProvider = new AndroidAnnouncementProvider();

            // The announcement lookup runs off the UI thread. Only a successful lookup with a
            // non-null result is shown, and the display call goes back through RunOnUiThread
            // because it is given the toolbar.
            ThreadPool.QueueUserWorkItem(o =>
            {
                IAndroidAnnouncement latestAnnouncement;

                if (androidAnnouncementProvider.TryGetLatestAnnouncement(VelocityApplication.Context, out latestAnnouncement) && latestAnnouncement != null)
                {
                    RunOnUiThread(() => latestAnnouncement.DisplayAnnouncement(VelocityApplication.Context, toolbar));
                }
            });
        }

        private void Adapter_RecordsFound(object sender, EventArgs e)
        {
            // Shows the category grid and hides the empty-state panel; Adapter_NoRecords does the
            // reverse.
            AndroidControlUtility.SetVisible(LayoutCategories, true);
            AndroidControlUtility.SetVisible(LayoutNoRecords, false);
        }

        /// <summary>
        /// The first time the adapter finds nothing it queues a pull; the rebind after that pull
        /// queues no other, so an empty Home does not pull again and again.
        /// </summary>
        private void Adapter_NoRecords(object sender, EventArgs e)
        {
            // Start record pull.
            if (!noRecordsPullQueued)
            {
                noRecordsPullQueued = true;
                CommandRegistrar.RegisterCommand(new PullResponsibilitiesCommand());
            }

            AndroidControlUtility.SetVisible(LayoutCategories, false);
            AndroidControlUtility.SetVisible(LayoutNoRecords, true);
        }

        void Adapter_CategoryClicked(object sender, ViewHolderEventArgs<IRecordGrouping> e)
        {
            var category = e.Item;

            // A grouping with a null GroupIdentifier opens the add-record options instead of a
            // category list.
            if (category.GroupIdentifier == null)
            {
                ShowAddRecordOptions();
            }
            else
            {
                var intent = new Intent(this, typeof(CategoryRecordsActivity));
                // The identifier and display name are passed as the "Category" and "CategoryTitle"
                // extras.
                intent.PutExtra("Category", category.GroupIdentifier);
                intent.PutExtra("CategoryTitle", category.GroupingDisplayName);
                StartActivity(intent);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            var intentFilter = new IntentFilter();
            intentFilter.AddAction("RecordSubmitted");
            intentFilter.AddAction("DraftRecordSaved");
            intentFilter.AddAction("DraftRecordDeleted");

            // Both receivers are recreated on every start and share the grid and adapter built in
            // OnCreate.
            RecordUpdateReceiver = new RecordUpdateBroadcastReceiver<IRecordGrouping>(RecyclerViewHome, Adapter);

            // Constructed with the two pull command type names; its CommandSucceeded handler below
            // is what rebinds the grid after a pull.
            RecordSyncReceiver = new CommandMessageBroadcastReceiver(new String[] { "PullRecordCommand", "PullResponsibilitiesCommand" });
            RecordSyncReceiver.CommandSucceeded += (a, b) =>
            {
                // Force re-render to cover this 5.0 bug: https://code.google.com/p/android/issues/detail?id=77846
                if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
                {
                    RecyclerViewHome.Invalidate();
                }

                Adapter.Rebind();
            };

            var commandMessageIntentFilter = new IntentFilter();
            // Only success messages are routed to RecordSyncReceiver, so a failed pull leaves the
            // grid as it was.
            commandMessageIntentFilter.AddAction("CommandSucceeded");

            // Both receivers are registered with the manager obtained from the application
            // context, and OnStop unregisters them from that same stored manager.
            Context context = global::Android.App.Application.Context;
            this.broadcastManager = LocalBroadcastManager.GetInstance(context);

            this.broadcastManager.RegisterReceiver(RecordUpdateReceiver, intentFilter);
            this.broadcastManager.RegisterReceiver(RecordSyncReceiver, commandMessageIntentFilter);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnStop()
        {
            // The null-conditional calls let OnStop run even if no manager was ever stored.
            broadcastManager?.UnregisterReceiver(RecordUpdateReceiver);
            broadcastManager?.UnregisterReceiver(RecordSyncReceiver);

            base.OnStop();
        }

        /// <summary>
        /// Rebinds the given adapter on every broadcast it receives, whatever the action.
        /// HomeActivity registers it for the record submitted, draft saved and draft deleted
        /// actions.
        /// </summary>
        class RecordUpdateBroadcastReceiver<T> : BroadcastReceiver
        {
            protected RecyclerView View;

            private IAdapter<T> Adapter;

            public RecordUpdateBroadcastReceiver(RecyclerView view, IAdapter<T> adapter)
            {
                View = view;
                Adapter = adapter;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                // Force re-render to cover this 5.0 bug: https://code.google.com/p/android/issues/detail?id=77846
                if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
                {
                    View.Invalidate();
                }

                Adapter.Rebind();
            }
        }
    }
}
