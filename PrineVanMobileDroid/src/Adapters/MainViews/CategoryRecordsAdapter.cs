using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.Data;
using PrineVan.Mobile.Core.Data.RecordGrouping;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Droid.Controls;
using Android.Graphics.Drawables;
using PrineVan.Mobile.Droid.Adapters.MainViews.Record;
using PrineVan.Platform.Configuration.Workflows;
using Android.Support.V4.Content;

namespace PrineVan.Mobile.Droid.Adapters.MainViews
{
    /// <summary>
    /// Adapter over the records of one workflow category, shown newest page by page. Each page
    /// index widens the visible list rather than replacing it, so page 2 of size 100 shows the
    /// first 300 records.
    /// </summary>
    public class CategoryRecordsAdapter : BaseRecyclerViewAdapter<RecordEntity>, IPagingAdapter
    {
        #region Private Members
        /// <summary>
        /// The page size of the adapter.
        /// </summary>
        int pageSize = 100;

        /// <summary>
        /// The category associated with this adapter.
        /// </summary>
        IRecordGrouping Category;

        /// <summary>
        /// The workflow model group of the category.
        /// </summary>
        WorkflowModelGroup modelGroup;
        #endregion

        #region Events

        /// <summary>
        /// Record clicked event.
        /// </summary>
        public event EventHandler<ViewHolderEventArgs<RecordEntity>> RecordClicked
        {
            add { recordClicked += value; }
            remove { recordClicked -= value; }
        }
        private EventHandler<ViewHolderEventArgs<RecordEntity>> recordClicked;

        /// <summary>
        /// Event raised when there are no records pulled from the database.
        /// </summary>
        public event EventHandler NoRecords
        {
            add { noRecords += value; }
            remove { noRecords -= value; }
        } EventHandler noRecords;

        /// <summary>
        /// Event raised when there are associated records available
        /// </summary>
        public event EventHandler RecordsFound
        {
            add { recordsFound += value; }
            remove { recordsFound -= value; }
        } EventHandler recordsFound;
        #endregion

        /// <summary>
        /// Gets the view resource id.
        /// </summary>
        /// <value>The view resource id.</value>
        protected override int ViewHolderLayoutResourceId
        {
            get
            {
                return Resource.Layout.RecordView;
            }
        }

        /// <summary>
        /// Gets the adapter's name used for logging.
        /// </summary>
        /// <value>The adapter's name used for logging.</value>
        protected override string AdapterLogName
        {
            get
            {
                return "Category Records";
            }
        }

        /// <summary>
        /// Gets the currently selected status filter for records.
        /// </summary>
        /// <value>The record status filter.</value>
        protected string FilteredStatus { get; private set; }

        /// <summary>
        /// Gets a value indicating whether <see cref="CategoryRecordsAdapter"/> filters
        /// record status values.
        /// </summary>
        /// <value><c>true</c> if filter for record statuses only; otherwise, <c>false</c>.</value>
        protected bool FilterForRecordStatusesOnly { get; private set; }

        /// <summary>
        /// Gets or sets the number of items to download per page.
        /// </summary>
        /// <value>The size of the page.</value>
        public int PageSize
        {
            get
            {
                return this.pageSize;
            }

            set
            {
                this.pageSize = value;
            }
        }

        /// <summary>
        /// Gets the number of pages total that are available. If the page size is set to Int32.MaxValue,
        /// the number of pages returned will be 1.
        /// </summary>
        /// <value>The number of pages total.</value>
        public int NumberOfPages
        {
            get
            {
                // Integer division plus one. With 250 records and a page size of 100 this gives 3,
                // but with exactly 200 it also gives 3, one more page than holds records. With a
                // page size of Int32.MaxValue any realistic count gives 1.
                return Category.GetGroupingRecords(new[] { FilteredStatus }).Count() / this.PageSize + 1;
            }
        }

        /// <summary>
        /// Gets the current page index.
        /// </summary>
        /// <value>Index of the current page.</value>
        public int CurrentPageIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// The category name is resolved through the current workflow provider. The model group
        /// decides later whether rows are built as task rows with overdue marks.
        /// </summary>
        public CategoryRecordsAdapter(string category)
        {
            FilterForRecordStatusesOnly = false;
            Category = RecordGroupingCreator.CreateRecordGrouping(category, WorkflowProvider.Current);
            var workflowEntity = WorkflowProvider.Current.GetWorkflowEntity(this.Category.GroupIdentifier);
            modelGroup = workflowEntity.GetWorkflowModelGroup();
        }

        /// <summary>
        /// Applies a filter to the records based on status.
        /// </summary>
        /// <param name="status">Status.</param>
        public void ApplyStatusFilter(string status)
        {
            // Only stores the filter. Nothing is re-read until Rebind or ShowPage runs.
            this.FilteredStatus = status;
        }

        /// <summary>
        /// Gets the records that are available based on the data source of the adapter.
        /// </summary>
        /// <returns>The available statuses.</returns>
        public IList<KeyValuePair<string, string>> GetAvailableStatuses()
        {
            // The list is built from the configured workflow whose name matches the category
            // identifier. If no configuration, workflow or matching state applies, it falls back
            // to a single Draft entry.
            var statuses = new List<KeyValuePair<string, string>>();
            if ((this.VelocityApplication.Configuration != null) && (this.VelocityApplication.Configuration.Workflows != null) && this.VelocityApplication.Configuration.Workflows.Any())
            {
                var myWorkflow = this.VelocityApplication.Configuration.Workflows.Where(w => w.Name == Category.GroupIdentifier).FirstOrDefault();
                if (myWorkflow != null)
                {
                    if (FilterForRecordStatusesOnly)
                    {
                        // Only states that actually occur among the loaded items are offered.
                        // States with no records are left out.
                        statuses.AddRange(myWorkflow.States.Where(s => this.Items.Any(r => r.WorkflowEntityStateName == s.Name)).Select(s => new KeyValuePair<string, string>(s.Name, s.Title)));
                    } else if (this.Items.GroupBy(r => r.WorkflowEntityStateName).Count() > 1)
                    {
                        statuses.AddRange(myWorkflow.States.Select(s => new KeyValuePair<string, string>(s.Name, s.Title)));
                    }
                }
            }

            if (!statuses.Any())
            {
                statuses.Add(new KeyValuePair<string, string>("Draft", ApplicationStringProvider.GetString("Record_Status_Draft")));
            }

            return statuses;
        }

        /// <summary>
        /// Rebind this instance.
        /// </summary>
        public override void Rebind()
        {
            // The rebind is queued on a worker thread and not awaited. GetDataSource, with its
            // NoRecords and RecordsFound events, therefore runs off the calling thread, and
            // callers return before the data is reloaded.
            System.Threading.Tasks.Task.Run(() => base.Rebind());
        }

        /// <summary>
        /// Creates a new Recycler view holder to display a record item.
        /// </summary>
        /// <returns>The view holder.</returns>
        /// <param name="view">View.</param>
        protected override BaseRecyclerViewViewHolder<RecordEntity> CreateViewHolder(View view)
        {
            // Task categories get a holder that can show the overdue icon and a recurrence image.
            // All other categories use the plain record row.
            if (modelGroup == WorkflowModelGroup.Tasks)
            {
                return new TaskRecordViewHolder(view, new RecordImageProviderWithRecurrence(modelGroup));
            }
            return new RecordViewHolder(view);
        }

        /// <summary>
        /// Gets the data source for the adapter
        /// </summary>
        /// <returns>A list of records available to display.</returns>
        protected override IEnumerable<RecordEntity> GetDataSource()
        {
            // Takes everything up to the end of the current page. Page index 0 with size 100
            // yields at most 100 records, and index 1 yields at most 200. Raising the page index
            // therefore grows the list cumulatively.
            IEnumerable<RecordEntity> records = Category.GetGroupingRecords(new[] { FilteredStatus }).Take((CurrentPageIndex+1) * pageSize);
            // Exactly one of NoRecords or RecordsFound is raised on every data load. Which one
            // depends on whether the query returned anything.
            if (records == null || ! records.Any())
            {
                if (noRecords != null)
                {
                    noRecords(this, EventArgs.Empty);
                }
            }
            else
            {
                if(recordsFound != null)
                {
                    recordsFound(this, EventArgs.Empty);
                }
            }
            return records;
        }

        /// <summary>
        /// Occurs when a view item is clicked.
        /// </summary>
        /// <param name="item">The item associated with the view.</param>
        protected override void OnViewClicked(RecordEntity item)
        {
            if (recordClicked != null)
            {
                recordClicked(this, new ViewHolderEventArgs<RecordEntity>(item));
            }
        }

        /// <summary>
        /// Shows a specific page on the adapter.
        /// </summary>
        /// <param name="index">Index.</param>
        public void ShowPage(int index)
        {
            // Setting the index alone does not change what is shown. The rebind is what re-runs
            // the cumulative query.
            CurrentPageIndex = index;
            Rebind();
        }

        private class RecordViewHolder : BaseRecyclerViewViewHolder<RecordEntity>
        {
            #region Private Members
            private IRecordImageProvider imageProvider;
            #endregion

            #region Properties
            /// <summary>
            /// Gets the entity card container.
            /// </summary>
            /// <value>The entity card container.</value>
            protected LinearLayout EntityCardContainer
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the category icon image view.
            /// </summary>
            /// <value>The category icon image view.</value>
            protected ImageView CategoryIconImageView
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the record name text view.
            /// </summary>
            /// <value>The record name text view.</value>
            protected TextView RecordNameTextView
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the record status text view.
            /// </summary>
            /// <value>The record status text view.</value>
            protected TextView RecordStatusTextView
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the last updated date text view.
            /// </summary>
            /// <value>The last updated date text view.</value>
            protected TextView RecordDateTextView
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the sync status spinner.
            /// </summary>
            /// <value>The sync status spinner.</value>
            protected ProgressBar SyncStatusSpinner
            {
                get;
                private set;
            }
            #endregion

            /// <summary>
            /// When no image provider is passed, icons come from the category name alone. Plain
            /// record rows take this path.
            /// </summary>
            public RecordViewHolder(View itemView, IRecordImageProvider imageProvider = null) : base(itemView)
            {
                this.imageProvider = imageProvider ?? new DefaultRecordImageProvider();

                // Set up the UI.
                this.EntityCardContainer = itemView.FindViewById<LinearLayout>(Resource.Id.EntityCardView);
                this.CategoryIconImageView = itemView.FindViewById<ImageView>(Resource.Id.RecordIconImageView);
                this.RecordNameTextView = itemView.FindViewById<TextView>(Resource.Id.RecordNameTextView);
                this.RecordStatusTextView = itemView.FindViewById<TextView>(Resource.Id.RecordStatusTextView);
                this.RecordDateTextView = itemView.FindViewById<TextView>(Resource.Id.RecordDateTextView);
                this.SyncStatusSpinner = itemView.FindViewById<ProgressBar>(Resource.Id.RecordInProgressSyncSpinner);
            }

            /// <summary>
            /// Occurs when the view holder should be updated based on a change to the <see cref="P:PrineVan.Mobile.Droid.Adapters.ViewHolders.BaseRecyclerViewViewHolder`1.Item"/>.
            /// </summary>
            protected override void OnUpdateViewHolder()
            {
                // A holder bound to no item keeps whatever it showed last, since nothing is
                // cleared here.
                if (Item != null)
                {
                    // Set card background color.
                    var background = Resource.Drawable.rr_default;
                    this.EntityCardContainer.Background = ContextCompat.GetDrawable(this.Context, background);

                    this.CategoryIconImageView.SetImageDrawable(ContextCompat.GetDrawable(this.Context, imageProvider.GetCategoryResourceId(Item)));

                    // Set record name.
                    this.RecordNameTextView.Text = string.IsNullOrEmpty(Item.Title) ? this.ItemView.Resources.GetString(Resource.String.record_mgmt_title_error) : Item.Title;

                    // Set status.
                    this.RecordStatusTextView.Text = Item.GetWorkflowStatusString();

                    // Set last updated date.
                    this.RecordDateTextView.Text = Item.PrimaryDate.HasValue ? this.VelocityApplication.FormatDate(Item.PrimaryDate) : string.Empty;

                    // Set Sync Status.
                    this.SyncStatusSpinner.SetVisible(ApplicationRecordLocker.Instance.IsLocked(Item.RecordId, RecordLockPerspective.WorkOffline));
                }
            }
        }

        /// <summary>
        /// Task row that adds an overdue icon and suffix on top of the standard record row.
        /// </summary>
        class TaskRecordViewHolder: RecordViewHolder
        {
            protected ImageView ImageStatusView
            {
                get;
                private set;
            }

            public TaskRecordViewHolder(View itemView, IRecordImageProvider imageProvider) : base(itemView, imageProvider)
            {
                this.ImageStatusView = itemView.FindViewById<ImageView>(Resource.Id.RecordOverdueIconImageView);
            }

            protected override void OnUpdateViewHolder()
            {
                // The base call runs first so that the status text written here replaces the plain
                // status set by the base class.
                base.OnUpdateViewHolder();
                if (Item != null)
                {
                    // A task is overdue only when its primary date falls on a day before today.
                    // The time of day is ignored, so something due today is not overdue, and a
                    // task with no date is never overdue.
                    var isOverdue = Item.PrimaryDate.HasValue && Item.PrimaryDate.Value.Date.CompareTo(DateTime.Today) < 0;
                    var status = Item.GetWorkflowStatusString();

                    this.ImageStatusView.SetVisible(isOverdue);
                    this.RecordStatusTextView.Text =  isOverdue ? status + " - " + ApplicationStringProvider.GetString("Record_Status_Overdue") : status;
                }
            }

            private string GetRecordString (RecordEntity record)
            {
                var baseStatus = record.GetWorkflowStatusString();

                if (record.PrimaryDate.HasValue && record.PrimaryDate.Value.Date.CompareTo(DateTime.Today) < 0)
                {
                    return  baseStatus + " - " + ApplicationStringProvider.GetString("Record_Status_Overdue"); 
                }

                return baseStatus;
            }
        }
    }
}
