/*
 * Shows the command queue in a list that can be filtered by command type, and keeps the list
 * current in two ways. A swipe-to-refresh gesture rebinds it, and a local broadcast receiver
 * rebinds it whenever a command is reported as running, failed or succeeded. OnCreate builds the
 * views, the adapter and the filter list. OnStart and OnStop register and unregister a fresh
 * receiver each time, so updates only arrive while the activity is started. Choosing a filter
 * calls ApplyStatusFilter on the adapter, restyles the filter control to show whether a filter is
 * active, and then rebinds.
 */
#region Namespace Header
using System;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using PrineVan.Mobile.Droid.Adapters.Settings;
using PrineVan.Mobile.Droid.Application;
using Android.Support.V4.Widget;
using System.Collections.Generic;
using PrineVan.Mobile.Core.CommandQueue.Command;
using System.Linq;
using Android.Graphics;
using Android.Support.V4.Content;
using PrineVan.Mobile.Droid.Controls.Widget;
#endregion

namespace PrineVan.Mobile.Droid.Activities
{
    public partial class CommandQueueActivity : BaseActivity
    {
        #region Private Classes
        /// <summary>
        /// Holds the list view and adapter passed in by OnStart, so that a broadcast can refresh
        /// the list without reaching back into the activity.
        /// </summary>
        private class CommandQueueUpdateBroadcastReceiver : BroadcastReceiver
        {
            #region Public Properties
            protected RecyclerView View { get; set; }

            private CommandQueueAdapter Adapter { get; set; }
            #endregion
            #region Constructor
            public CommandQueueUpdateBroadcastReceiver(RecyclerView view, CommandQueueAdapter adapter)
            {
                View = view;
                Adapter = adapter;
            }
            #endregion
            #region Event Handling
            public override void OnReceive(Context context, Intent intent)
            {
                // The list view is invalidated before the rebind only on API levels up to and
                // including Lollipop; on newer levels only Rebind runs.
                if (Build.VERSION.SdkInt <= BuildVersionCodes.Lollipop)
                    View.Invalidate();
                Adapter.Rebind();
            }
            #endregion
        }
        #endregion 

        #region Properties
        protected RecyclerView RecyclerViewCommandQueue { get; private set; }

        protected CommandQueueAdapter CommandQueueAdapter { get; private set; }
        protected LinearLayout Filter { get; private set; }
        protected RotatedTextView FilterText { get; private set; }        
        protected IList<string> AvailableFilters { get; private set; }
        #endregion

        #region Event Handling
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.CommandQueueActivity);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.Icon_ArrowBack);

            // The adapter is created before the RecyclerView lookup because the view, the scroll
            // listener, the refresh handler and the receiver all use this same instance.
            CommandQueueAdapter = new CommandQueueAdapter();

            LinearLayoutManager linearLayoutManager = new LinearLayoutManager(this);
            Filter = FindViewById<LinearLayout>(Resource.Id.Filter);
            FilterText = FindViewById<RotatedTextView>(Resource.Id.FilterText);
            RecyclerViewCommandQueue = FindViewById<RecyclerView>(Resource.Id.RecyclerViewCommandQueue);
            RecyclerViewCommandQueue.SetLayoutManager(linearLayoutManager);
            RecyclerViewCommandQueue.SetAdapter(CommandQueueAdapter);

            // The scroll listener gets the same layout manager that the RecyclerView uses.
            RecyclerViewCommandQueue.AddOnScrollListener(new InfiniteRecyclerViewOnScrollListener(linearLayoutManager, 5));

            CommandQueueAdapter.DataBind();

            SwipeRefreshLayout swipeRefreshUsage = FindViewById<SwipeRefreshLayout>(Resource.Id.CommandQueue_SwipeRefreshUsage);
            // The refresh handler rebinds the adapter, notifies it of the change, and then sets
            // Refreshing to false; without that last step the swipe indicator would keep spinning.
            swipeRefreshUsage.Refresh += (a, b) =>
            {
                CommandQueueAdapter.Rebind();
                CommandQueueAdapter.NotifyDataSetChanged();                
                swipeRefreshUsage.Refreshing = false;
            };

            // Index 0 of the filter list is always the localized "All" entry and the command types
            // follow it, so the dialog positions match the list indexes that Filter_Click reads.
            AvailableFilters = CommandUtilities.GetCommandTypes().ToList();
            AvailableFilters.Insert(0, this.Resources.GetString(Resource.String.General_All));
            Filter.Click += (a, b) =>
            {                    
                // A new dialog is built on each tap from the current AvailableFilters array, and
                // the selection is handled by Filter_Click.
                var dialog = new AlertDialog.Builder(this);                    
                dialog.SetItems(AvailableFilters.ToArray(), new EventHandler<DialogClickEventArgs>(Filter_Click));
                dialog.Show();
            };
        }
        /// <summary>
        /// Holds the receiver registered in OnStart so that OnStop unregisters that same instance;
        /// it is null until OnStart first runs.
        /// </summary>
        CommandQueueUpdateBroadcastReceiver commandQueueUpdateBroadcastReceiver;
        protected override void OnStart()
        {
            base.OnStart();

            IntentFilter myIntentFilter = new IntentFilter();
            myIntentFilter.AddAction("CommandRunning");
            myIntentFilter.AddAction("CommandFailed");
            myIntentFilter.AddAction("CommandSucceeded");

            commandQueueUpdateBroadcastReceiver = new CommandQueueUpdateBroadcastReceiver(RecyclerViewCommandQueue, CommandQueueAdapter);
            // Command state changes are sent through the local broadcast manager (MessageSender).
            LocalBroadcastManager.GetInstance(this).RegisterReceiver(commandQueueUpdateBroadcastReceiver, myIntentFilter);
        }

        protected override void OnStop()
        {
            try
            {
                // If unregistering throws, the exception is swallowed, and the finally block still
                // calls base.OnStop.
                if (commandQueueUpdateBroadcastReceiver != null)
                    LocalBroadcastManager.GetInstance(this).UnregisterReceiver(commandQueueUpdateBroadcastReceiver);
            }
            catch (Exception)
            {
                //eat it
            }
            finally
            {
                base.OnStop();
            }

        }

        private void Filter_Click(object sender, DialogClickEventArgs args)
        {                

            // Any position above 0 that is within the list applies that command type as the
            // filter. For example, with types A and B the list is All, A, B, so Which = 2 filters
            // on B. Position 0 or an out-of-range index clears the filter and restores the
            // inactive styling.
            if (args.Which > 0 && args.Which < AvailableFilters.Count)
            {                    
                CommandQueueAdapter.ApplyStatusFilter(AvailableFilters[args.Which]);                    
                Filter.SetBackgroundResource(Resource.Drawable.FilterFrameActive);
                FilterText.SetTextColor(new Color(ContextCompat.GetColor(this,Resource.Color.White)));
            }
            else
            {
                //all
                CommandQueueAdapter.ApplyStatusFilter(null);
                Filter.SetBackgroundResource(Resource.Drawable.FilterFrame);
                FilterText.SetTextColor(new Color(ContextCompat.GetColor(this, Resource.Color.TextBlue)));
            }
            // The rebind runs after either branch, so the new filter takes effect at once.
            CommandQueueAdapter.Rebind();
        }
        #endregion
    }
}
