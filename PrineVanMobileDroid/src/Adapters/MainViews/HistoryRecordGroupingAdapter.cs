/*
 * Shows a list of records, each with its latest event and, when it has more than one history
 * entry, a collapsible list of its older entries. DataBind replaces Items with a fresh query
 * result and redraws the list. OnBindViewHolder fills a recycled HistoryRecordViewHolder, calling
 * ResetHolder first so that event handlers and visibility left over from an earlier item are
 * cleared. When any history entry of a record is a failure, a long press runs an action that
 * rebuilds the record's request from its failed snapshot. That action puts the request into a
 * support message, saves the message and registers a push command for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;

using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Application.I18n;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.Context;

namespace PrineVan.Mobile.Droid.Adapters.MainViews
{
    public class HistoryRecordGroupingAdapter : RecyclerView.Adapter, IAdapter<HistoryRecordGrouping>
    {
        #region IAdapter Implementation

        /// <summary>
        /// Being virtual, this can be overridden in a subclass; OnBindViewHolder formats every
        /// event date through it.
        /// </summary>
        protected virtual VelocityApplication VelocityApplication
        {
            get
            {
                return VelocityApplication.Current;
            }
        }

        /// <summary>
        /// DataBind replaces this as a whole. It starts as an empty list, so ItemCount is 0 before
        /// the first bind.
        /// </summary>
        public IEnumerable<HistoryRecordGrouping> Items { get; private set; }

        public override int ItemCount
        {
            get
            {
                // Count() enumerates Items again on each call, and ElementAt in OnBindViewHolder
                // likewise walks the sequence up to the position.
                return Items.Count();
            }
        }

        #endregion

        #region Constructor

        public HistoryRecordGroupingAdapter()
        {
            Items = new List<HistoryRecordGrouping>();
        }

        #endregion

        #region Overridden Methods

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var historyRecordHolder = holder as HistoryRecordViewHolder;
            // A position at or past the current count is ignored.
            if (position < ItemCount)
            {
                var item = Items.ElementAt(position);
                // An item without a record or a latest entry is skipped, and the holder keeps
                // whatever it showed before.
                if (item != null && item.Record != null && item.LastestEntry != null)
                {
                    var provider = new AndroidStringProvider(holder.ItemView.Resources);

                    // Holders are recycled. Resetting hides the chevron and the older-entries list
                    // and detaches the click handlers before this item's state is applied.
                    historyRecordHolder.ResetHolder();
                    // A null or empty title falls back to the localized no-name string.
                    historyRecordHolder.RecordNameTextView.Text = string.IsNullOrEmpty(item.Record.Title) ? holder.ItemView.Resources.GetString(Resource.String.Home_Record_NoName) : item.Record.Title;
                    historyRecordHolder.Category = item.Record.WorkflowEntityName;
                    historyRecordHolder.LatestEntryTitleTextView.Text = RecordEventEntityUtilities.GetEventTitle(item.LastestEntry, provider);
                    historyRecordHolder.LatestEntryDateTextView.Text = VelocityApplication.FormatDateTime(item.LastestEntry.EventDate.ToLocalTime());
                    // Long press is enabled only when at least one history entry is a failure. The
                    // action is built from the latest entry, and only that entry's RecordId is
                    // used later.
                    historyRecordHolder.SetAllowSendingHistoricalInfo(item.HistoryEntries != null && item.HistoryEntries.Any(h => h.IsFailure), SendSnapshot(item.LastestEntry));
                    // Expanding needs at least two entries. Skip(1) leaves out the first entry,
                    // and each remaining one becomes "date - title", so three entries give a
                    // two-line list.
                    if (item.HistoryEntries != null && item.HistoryEntries.Count() > 1)
                    {
                        historyRecordHolder.AllowExpanding = true;
                        historyRecordHolder.SetHistoricalEntries(item.HistoryEntries.Skip(1).Select(e => string.Format("{0} - {1}", VelocityApplication.FormatDateTime(e.EventDate.ToLocalTime()), RecordEventEntityUtilities.GetEventTitle(e, provider))));
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the send in a closure so that it runs only when the long press fires. Any
        /// exception thrown while building or queuing the message is discarded by the empty catch.
        /// </summary>
        System.Action SendSnapshot(RecordEventEntity item)
        {
            return () =>
            {
                try
                {
                    SendEmailForFailedEvent(item);
                }
                catch
                {
                }
            };
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new HistoryRecordViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CellRecord, parent, false));
        }

        #endregion

        #region IAdapter Implementation

        /// <summary>
        /// Reloads the groupings and notifies the RecyclerView that every row changed. Rebind does
        /// exactly the same.
        /// </summary>
        public void DataBind()
        {
            Items = RecordEventEntityUtilities.GetHistoryRecordGroupings(null, 30);

            NotifyDataSetChanged();
        }

        public void Rebind()
        {
            DataBind();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Partner id and username are read only when the application context implements
        /// IIdentityContext. Otherwise both stay null and appear as empty text in the message.
        /// </summary>
        static void SendEmailForFailedEvent(RecordEventEntity data)
        {
            string partnerId = null;
            string username = null;
            var velocity = VelocityApplication.Current;
            var identityContext = velocity.Context as IIdentityContext;
            if (identityContext != null)
            {
                partnerId = identityContext.PartnerId;
                username = identityContext.Username;
            }

            // CreateHelpMesssageForRecord saves the message before it is returned, so the command
            // is registered with an entity that is already stored.
            CommandRegistrar.RegisterCommand(new MessageEntityPushDataSyncCommand(CreateHelpMesssageForRecord(username, partnerId, velocity.Properties, velocity.Configuration == null ? null : velocity.Configuration.ApplicableOn, "TECHNICALSUPPORT", data.RecordId)));
        }

        /// <summary>
        /// The placeholders are: {0} record id, {1} message text, which is passed empty, {2} and
        /// {3} partner id and username, {4} to {6} device model, device version and app version,
        /// {7} configuration date, {8} creation time, and {9} the record request as JSON.
        /// </summary>
        static string HelpMessageBodyFormat = "\r\nSubject:\r\nError submitting record {0}\r\nMessage:\r\n{1}\r\n\r\nPartnerID: {2}\r\nUsername: {3}\r\nDevice: {4}\r\nPlatform Version: {5}\r\nApp Version: {6}\r\nConfiguration Date: {7} (UTC)\r\nDate Message Created: {8} (UTC)\r\nData {9}\r\n";

        static MessageEntity CreateHelpMesssageForRecord(string username, string partnerId, IPropertyProvider applicationProperties, DateTime? configDate, string category, int recordId)
        {
            var entityRequest = GetRecordEntityRequestFor(recordId);
            var deviceModel = applicationProperties.GetTextValue("DeviceModel");
            var deviceVersion = applicationProperties.GetTextValue("DeviceVersion");
            var applicationVersion = applicationProperties.GetTextValue("ApplicationVersion");
            // A null configDate formats as empty text. When no request could be rebuilt,
            // SerializeObject writes the JSON literal null into the Data section.
            var messageBody = string.Format(HelpMessageBodyFormat, recordId, string.Empty, partnerId, username, deviceModel, deviceVersion, applicationVersion, configDate, DateTime.UtcNow, JsonConvert.SerializeObject(entityRequest));
            var messageTitle = "Record failed to submit for: " + partnerId + " - " + username + " [Manually triggered]";
            var helpMessage = new MessageEntity
            {
                Category = category,
                Title = messageTitle,
                Body = messageBody
            };
            helpMessage.Save();

            return helpMessage;
        }

        static EntityRecordRequest GetRecordEntityRequestFor(int recordId)
        {
            // Takes the first failed snapshot for this record, in the order set by the sort clause
            // on RecordSnapshotId.
            var snapshot = Repository.GetCollection<RecordSnapshotEntity>(new EntityPredicateExpression<RecordSnapshotEntity>(r => r.RecordId == recordId && r.HasFailed == true), new EntitySortClause("RecordSnapshotId", false)).FirstOrDefault();
            if (snapshot != null)
            {
                var record = Repository.GetSingle<RecordEntity, int>(snapshot.RecordId);
                // Without a stored record nothing can be rebuilt, so null is returned, just as
                // when no failed snapshot exists.
                if (record == null)
                {
                    return null;
                }

                // The snapshot's stored JSON request is the base. The UpdatedSyncState flag
                // decides how it is filled from the current record: UpdateRecordRequest when
                // false, CompleteRecordRequest when true.
                RecordRequest request = JsonConvert.DeserializeObject<RecordRequest>(snapshot.SerializedRecordRequest);
                if (!snapshot.UpdatedSyncState)
                {
                    request = new RecordRequestProvider(useCompleteEntityValues: true).UpdateRecordRequest(request, record);
                }
                else
                {
                    request = new RecordRequestProvider(useCompleteEntityValues: true).CompleteRecordRequest(request, record);
                }

                // Copies the rebuilt request into the entity-level shape together with names taken
                // from the record. A null state or transition name becomes an empty string.
                var entityRequest = new EntityRecordRequest
                {
                    EntityName = record.WorkflowEntityName,
                    StateName = record.SyncWorkflowEntityStateName ?? String.Empty,
                    TransitionName = record.WorkflowEntityName ?? String.Empty,
                    RecordIdentifier = request.RecordIdentifier,
                    Operation = request.Operation,
                    Lookup = request.Lookup,
                    Records = request.Records,
                    Values = request.Values
                };
                return entityRequest;
            }

            return null;
        }

        #endregion

        #region Local Classes

        /// <summary>
        /// Holds one record row: its title, latest event, category icon and a collapsible ListView
        /// of older entries. A click toggles the list and a long click runs the stored sender.
        /// </summary>
        class HistoryRecordViewHolder : RecyclerView.ViewHolder
        {
            protected Context Context { get; private set; }

            /// <summary>
            /// Assigned only when sending is allowed, and invoked from the long-click handler.
            /// </summary>
            protected Action snapshotSender;

            protected LinearLayout HistoryGroupContainerLayout { get; private set; }
            protected LinearLayout HistoryGroupLayout { get; private set; }

            public TextView RecordNameTextView { get; private set; }
            public TextView LatestEntryTitleTextView { get; private set; }
            public TextView LatestEntryDateTextView { get; private set; }

            protected ImageView CategoryIconImageView { get; private set; }
            protected ImageView HistoryExpandImageView { get; private set; }

            protected ListView HistoryEntriesListView { get; private set; }

            string category;
            bool allowExpanding;

            /// <summary>
            /// Setting the category also swaps the small category icon.
            /// </summary>
            public string Category
            {
                get { return category; }
                set 
                { 
                    category = value;

                    CategoryIconImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, AndroidControlUtility.GetCategoryIconResourceId(category, IconSize.Small)));
                }
            }

            /// <summary>
            /// Setting true shows the chevron and attaches the click handler. Setting false only
            /// stores the flag; ResetHolder is what hides the chevron and detaches the handler.
            /// </summary>
            public bool AllowExpanding
            {
                get 
                { 
                    return allowExpanding;
                }
                set
                {
                    allowExpanding = value;

                    if (allowExpanding)
                    {
                        EnableExpanding();
                    }
                }
            }

            public HistoryRecordViewHolder(View itemView) : base(itemView)
            {
                Context = itemView.Context;

                HistoryGroupContainerLayout = itemView.FindViewById<LinearLayout>(Resource.Id.HistoryGroupContainerLayout);
                HistoryGroupLayout = itemView.FindViewById<LinearLayout>(Resource.Id.HistoryGroupLayout);

                LatestEntryDateTextView = itemView.FindViewById<TextView>(Resource.Id.LatestEntryDateTextView);
                LatestEntryTitleTextView = itemView.FindViewById<TextView>(Resource.Id.LatestEntryNameTextView);
                RecordNameTextView = itemView.FindViewById<TextView>(Resource.Id.RecordNameTextView);

                CategoryIconImageView = itemView.FindViewById<ImageView>(Resource.Id.CategoryIconImageView);
                HistoryExpandImageView = itemView.FindViewById<ImageView>(Resource.Id.HistoryExpandImageView);

                HistoryEntriesListView = itemView.FindViewById<ListView>(Resource.Id.HistoryEntriesListView);

                // Set background
                HistoryGroupContainerLayout.Background = ContextCompat.GetDrawable(Context, Resource.Color.BaseGrayColor);
            }

            /// <summary>
            /// Removing a handler with -= does nothing when it is not attached, so this can run on
            /// every bind.
            /// </summary>
            public void ResetHolder()
            {
                HistoryExpandImageView.Visibility = ViewStates.Invisible;
                HistoryEntriesListView.Visibility = ViewStates.Gone;
                HistoryGroupLayout.Click -= HistoryGroupLayout_Click;
                HistoryGroupLayout.LongClick -= HistoryGroupLayout_LongClick;
                HistoryGroupLayout.LongClickable = false;
            }

            /// <summary>
            /// Sets the ListView height to the value computed from its new adapter and requests a
            /// layout, so the height matches the entries now shown.
            /// </summary>
            public void SetHistoricalEntries(IEnumerable<string> entries)
            {
                var historyRecordsArrayAdapter = new ArrayAdapter<string>(Context, Resource.Layout.CellHistoryRecordEvent, global::Android.Resource.Id.Text1, entries.ToArray());
                HistoryEntriesListView.Adapter = historyRecordsArrayAdapter;

                var layoutParams = HistoryEntriesListView.LayoutParameters;
                layoutParams.Height = AndroidControlUtility.CalculateListViewRequiredHieght(HistoryEntriesListView);
                HistoryEntriesListView.LayoutParameters = layoutParams;

                HistoryEntriesListView.RequestLayout();
            }

            /// <summary>
            /// The handler is always detached first, so repeated binds of the same holder leave at
            /// most one long-click handler.
            /// </summary>
            internal void SetAllowSendingHistoricalInfo(bool sendMessage, Action snapshotSender)
            {
                HistoryGroupLayout.LongClickable = false;
                HistoryGroupLayout.LongClick -= HistoryGroupLayout_LongClick;
                if (sendMessage)
                {
                    this.snapshotSender = snapshotSender;
                    HistoryGroupLayout.LongClick += HistoryGroupLayout_LongClick;
                }
            }

            void HistoryGroupLayout_LongClick(object sender, View.LongClickEventArgs e)
            {
                snapshotSender?.Invoke();
            }

            /// <summary>
            /// The handler is attached with += and not detached here. OnBindViewHolder calls
            /// ResetHolder before this runs, so each bind adds only one click handler.
            /// </summary>
            void EnableExpanding()
            {
                HistoryExpandImageView.Visibility = ViewStates.Visible;
                HistoryExpandImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Mipmap.Chevron_Right));
                HistoryGroupLayout.LongClickable = true;
                HistoryGroupLayout.Clickable = true;
                HistoryGroupLayout.Click += HistoryGroupLayout_Click;
            }

            /// <summary>
            /// Toggles between collapsed (list Gone, right chevron) and expanded (list Visible,
            /// down chevron).
            /// </summary>
            void HistoryGroupLayout_Click(object sender, EventArgs e)
            {
                if (HistoryEntriesListView.Visibility == ViewStates.Gone)
                {
                    HistoryEntriesListView.Visibility = ViewStates.Visible;
                    HistoryExpandImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Mipmap.Chevron_Down));
                }
                else
                {
                    HistoryEntriesListView.Visibility = ViewStates.Gone;
                    HistoryExpandImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Mipmap.Chevron_Right));
                }
            }
        }

        #endregion
    }
}
