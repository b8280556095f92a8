using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Adapters.MainViews
{
    /// <summary>
    /// An adapter that displays the downloaded checklists in a list.
    /// </summary>
    public class MyChecklistsAdapter : BaseRecyclerViewAdapter<ChecklistEntity>
    {
        /// <summary>
        /// Gets the view resource id.
        /// </summary>
        /// <value>The layout resource id.</value>
        protected override int ViewHolderLayoutResourceId
        {
            get
            {
                return Resource.Layout.MyChecklistListViewItem;
            }
        }

        /// <summary>
        /// Gets the adapter's name used for logging.
        /// </summary>
        /// <value>The adapter's name.</value>
        protected override string AdapterLogName
        {
            get
            {
                return "My Checklists";
            }
        }

        /// <summary>
        /// Gets the checklists that are primary checklists from the downloaded checklists.
        /// </summary>
        /// <value>The primary checklist ids.</value>
        public ICollection<int> MyChecklistIds
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a mapping to download commands for checklists.
        /// </summary>
        /// <value>The checklist to download command mapping.</value>
        public IDictionary<int, int> ChecklistToDownloadCommandMapping
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the predicate class modifiers for statically filtering the checklist adapter.
        /// </summary>
        /// <value>The predicat expressions.</value>
        protected IEnumerable<IEntityPredicateExpression> PredicateExpressions
        {
            get
            {
                List<IEntityPredicateExpression> predicateExpressions = new List<IEntityPredicateExpression>();

                // Get the standard predicate filters not specific to the my checklist adapter.
                predicateExpressions.AddRange(ChecklistEntityUtilities.GetStaticChecklistFilters(
                    null,
                    null,
                    true, // Add the filter to remove checklists that are flagged to not show in full lists.
                    true,
                    false));

                // Add the predicate that restricts the list to primary checlists only.
                predicateExpressions.Add(new EntityPredicateExpression<ChecklistEntity>(c => this.MyChecklistIds.Contains(c.RootChecklistId)));
                return predicateExpressions;
            }
        }

        public MyChecklistsAdapter()
        {
            // The mapping is shared by reference with every view holder this adapter creates.
            // Entries are only ever added, never removed here.
            ChecklistToDownloadCommandMapping = new Dictionary<int, int>();
        }

        /// <summary>
        /// Creates a new Recycler view holder to display a checklist.
        /// </summary>
        /// <returns>A view holder to show a checklist entity in the adapter.</returns>
        /// <param name="view">The inflated view instance that will be passed into the view holder.</param>
        protected override BaseRecyclerViewViewHolder<ChecklistEntity> CreateViewHolder(View view)
        {
            MyChecklistViewHolder viewHolder = new MyChecklistViewHolder(view, this.ChecklistToDownloadCommandMapping);
            // The row raises the event, and the adapter decides what happens. Removal happens only
            // after the user confirms in a dialog.
            viewHolder.RemoveClicked += (sender, args) =>
            {
                // Rows clicked while unbound carry no item and are ignored.
                if (args.Item != null)
                {
                    // Show a message asking the user if they want to remove the checklist.
                    new Android.Support.V7.App.AlertDialog.Builder(view.Context)
                    .SetMessage(Resource.String.checklist_actions_remove_from_my_checklist_dialog_message)
                    .SetPositiveButton(Resource.String.checklist_actions_remove_from_my_checklist_dialog_positive_button, (a, b) =>
                    {
                        // Remove the checklist from my checklists.
                        PrineVan.Mobile.Core.Usage.UserActions.RecordApplicationEvent("Removed Checklist to My Checklist list", null, null);
                        args.Item.RemoveFromMyChecklists(VelocityApplication);
                        // Rebind re-reads the saved ids, so the removed checklist drops out of the
                        // list.
                        this.Rebind();
                    })
                    .SetNegativeButton(Resource.String.checklist_actions_remove_from_my_checklist_dialog_negative_button, (a, b) =>
                    {
                    }) 
                    .Show();
                }
            };
            return viewHolder;
        }

        /// <summary>
        /// Gets the data source for the adapter.
        /// </summary>
        /// <returns>The data source.</returns>
        protected override IEnumerable<ChecklistEntity> GetDataSource()
        {
            // This must run before PredicateExpressions is evaluated by the repository query
            // below.
            this.MyChecklistIds = ChecklistEntityUtilities.GetMyChecklistIds(this.VelocityApplication);
            var checklists = Repository.GetCollection<ChecklistEntity>(this.PredicateExpressions, new IEntitySortClause[] { new EntitySortClause("Title") });
            // Every bind re-registers a download command for each checklist that is not ready yet.
            foreach (ChecklistEntity checklist in checklists)
            {
                // Check if the primary checklist has started being checked out.
                if (!checklist.IsReady())
                {
                    int commandSequenceId;
                    var commandRegistrationResult = CommandRegistrar.RegisterCommand(new ChecklistEntityDownloadCommand(checklist.Id), Priority.MobileUserInitiated, true, out commandSequenceId);
                    // A command id is recorded only when the registration did not report the
                    // command as already queued, and only once per checklist. An existing entry is
                    // never overwritten.
                    if (commandRegistrationResult != RegisterCommandResult.CommandAlreadyQueued && !this.ChecklistToDownloadCommandMapping.ContainsKey(checklist.Id))
                    {
                        // Keep track of the command so we can show progress.
                        this.ChecklistToDownloadCommandMapping.Add(checklist.Id, commandSequenceId);
                    }
                }
            }

            // Re-sorted in memory by title with a culture-invariant, case-insensitive comparison.
            // This way the final order does not depend on how the repository sorts "Title".
            return checklists.OrderBy(d => d.Title, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The class the represents a view for an individual checklist in my checklists.
        /// </summary>
        private class MyChecklistViewHolder : BaseRecyclerViewViewHolder<ChecklistEntity>
        {
            #region Events

            /// <summary>
            /// Event raised when the remove button is clicked.
            /// </summary>
            public event EventHandler<ViewHolderEventArgs<ChecklistEntity>> RemoveClicked
            {
                add { removeClicked += value; }
                remove { removeClicked -= value; }
            }
            private EventHandler<ViewHolderEventArgs<ChecklistEntity>> removeClicked;
            #endregion

            #region Properties

            /// <summary>
            /// Gets the mapping between checklists and the queued command to download them.
            /// </summary>
            /// <value>The checklist to download command mapping.</value>
            public IDictionary<int, int> ChecklistToDownloadCommandMapping
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the checklist selection text view.
            /// </summary>
            /// <value>The checklist selection text view.</value>
            protected TextView ChecklistSelection
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the remove checklist icon.
            /// </summary>
            /// <value>The remove checklist icon.</value>
            protected ImageView RemoveChecklistIcon 
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the sync progress spinner.
            /// </summary>
            /// <value>The sync progress spinner.</value>
            protected ProgressBar SyncProgress
            {
                get;
                private set;
            }

            #endregion

            public MyChecklistViewHolder(View itemView, IDictionary<int, int> checklistToDownloadCommandMapping) : base(itemView)
            {
                this.ChecklistToDownloadCommandMapping = checklistToDownloadCommandMapping;
                ChecklistSelection = itemView.FindViewById<TextView>(Resource.Id.ChecklistSelection);
                RemoveChecklistIcon = itemView.FindViewById<ImageView>(Resource.Id.RemoveChecklistIcon);
                SyncProgress = itemView.FindViewById<ProgressBar>(Resource.Id.ChecklistSyncProgressSpinner);
                // The handler is attached once per holder, and the holder is reused across items.
                // The click therefore always reports whichever item is currently bound.
                this.RemoveChecklistIcon.Click += RemoveChecklistIcon_Click;
            }

            /// <summary>
            /// Occurs when the view holder should be updated based on a change to the <see cref="P:PrineVan.Mobile.Droid.Adapters.ViewHolders.BaseRecyclerViewViewHolder`1.Item"/>.
            /// </summary>
            protected override void OnUpdateViewHolder()
            {
                if (this.Item != null)
                {
                    ChecklistSelection.Text = this.Item.Title;

                    // Check if it's currently checking out.
                    if (!this.Item.IsReady() && this.VelocityApplication.IsConnected())
                    {
                        this.SyncProgress.SetVisible(true);
                        this.RemoveChecklistIcon.SetVisible(false);
                    }
                    else
                    {
                        this.SyncProgress.SetVisible(false);
                        this.RemoveChecklistIcon.SetVisible(true);
                    }
                }
            }

            /// <summary>
            /// Handles the event when the remove button is clicked.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">Click event.</param>
            private void RemoveChecklistIcon_Click(object sender, EventArgs e)
            {
                if(this.removeClicked != null)
                {
                    this.removeClicked(this, new ViewHolderEventArgs<ChecklistEntity>(this.Item));
                }
            }
        }
    }
}
