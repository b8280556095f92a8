/*
 * Shows one level of checklist questions in a RecyclerView fed by a QuestionAdapter. The adapter's
 * category, answer and details events are re-raised through this control's own events. The scroll
 * listener's signals become ScrolledDown and TopItemVisible. DataBind creates the list once and
 * puts a new adapter into it on each call, while Rebind updates the current adapter in place, so
 * DataBind must run first.
 */
namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist {
    using System;
    using System.Collections.Generic;

    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Views.Animations;
    using Android.Widget;

    using Android.Support.V7.Widget;

    using PrineVan.Mobile.Core.Configuration;
    using PrineVan.Mobile.Core.Data.Checklist;
    using PrineVan.Mobile.Droid.Adapters.TemplateView;
    using PrineVan.Mobile.Droid.Adapters.ViewHolders;
    using static PrineVan.Mobile.Droid.Application.AndroidApplication;
    using PrineVan.Mobile.Droid.Controls.Widget;
    using PrineVan.Mobile.Hub.Orm.Entities;

    public class ChecklistLevelControl : LinearLayout {
        protected virtual VelocityApplication VelocityApplication { get { return VelocityApplication.Current; } }

        /// <summary>
        /// Each event is backed by a delegate field. Handlers invoke it only when it is non-null,
        /// so raising an event with no subscribers does nothing.
        /// </summary>
        private EventHandler<ViewHolderEventArgs<QuestionEntity>> categoryClicked;
        public event EventHandler<ViewHolderEventArgs<QuestionEntity>> CategoryClicked {
            add { this.categoryClicked += value; }
            remove { this.categoryClicked -= value; }
        }

        /// <summary>
        /// This backing field is protected, unlike the others, so subclasses can raise it directly.
        /// </summary>
        protected EventHandler<ViewHolderEventArgs<IChecklistQuestion>> answerDetailsClicked;
        public event EventHandler<ViewHolderEventArgs<IChecklistQuestion>> AnswerDetailsClicked {
            add { this.answerDetailsClicked += value; }
            remove { this.answerDetailsClicked -= value; }
        }

        private EventHandler<ViewHolderEventArgs<ChecklistAnswer>> questionAnswered;
        public event EventHandler<ViewHolderEventArgs<ChecklistAnswer>> QuestionAnswered {
            add { this.questionAnswered += value; }
            remove { this.questionAnswered -= value; }
        }

        private EventHandler topItemVisible;
        public event EventHandler TopItemVisible {
            add { this.topItemVisible += value; }
            remove { this.topItemVisible -= value; }
        }

        private EventHandler scrolledDown;
        public event EventHandler ScrolledDown {
            add { this.scrolledDown += value; }
            remove { this.scrolledDown -= value; }
        }

        protected RecyclerView QuestionRecyclerView { get; private set; }

        protected QuestionAdapter QuestionAdapter { get; private set; }

        /// <summary>
        /// Copied into the adapter only by DataBind, so a change here applies from the next
        /// DataBind.
        /// </summary>
        public bool QuestionsInitiallyExpanded { get; set; }

        public bool QuestionsHorizontallyCentered { get; set; }

        /// <summary>
        /// Copied by both DataBind and Rebind.
        /// </summary>
        public bool ValidationModeEnabled { get; set; }

        public ChecklistLevelControl(Context context) : base(context) {
            this.Orientation = Orientation.Vertical;

            // Set the default values
            this.QuestionsInitiallyExpanded = true;
        }

        /// <summary>
        /// Every call builds a new adapter; the RecyclerView is added by the first call and reused
        /// by later ones. The flags must be set before the call because they are copied into the
        /// adapter.
        /// </summary>
        public void DataBind(int? source, ChecklistSettings checklistSettings, IEnumerable<QuestionEntity> data, ChecklistQuestionInformation checklistQuestionInformation, ChecklistQuestionFilters filter) {
            this.QuestionAdapter = new QuestionAdapter(source, checklistSettings, data, checklistQuestionInformation);
            this.QuestionAdapter.Filter = filter;
            this.QuestionAdapter.ValidationModeEnabled = this.ValidationModeEnabled;
            this.QuestionAdapter.QuestionsInitiallyExpanded = this.QuestionsInitiallyExpanded;
            this.QuestionAdapter.QuestionsHorizontallyCentered = this.QuestionsHorizontallyCentered;
            this.QuestionAdapter.CategoryClicked                += this.Adapter_CategoryClicked;
            this.QuestionAdapter.QuestionAnswered               += this.Adapter_QuestionAnswered;
            this.QuestionAdapter.AnswerDetailsClicked           += this.Adapter_AnswerDetailsClicked;

            // Returning here keeps exactly one scroll listener and one list view, however many
            // times DataBind runs.
            if (this.QuestionRecyclerView != null) {
                this.QuestionRecyclerView.SetAdapter(this.QuestionAdapter);
                this.QuestionAdapter.DataBind();
                return;
            }

            var layoutManager = new LinearLayoutManager(this.Context);
            var recyclerOnScrollListener = new InfiniteRecyclerViewOnScrollListener(layoutManager, 5);
            // The scroll events are re-raised with this control as sender and empty arguments,
            // dropping the listener's own event data.
            recyclerOnScrollListener.ScrolledDown += (sender, events) => {
                if (this.scrolledDown != null)
                    this.scrolledDown(this, EventArgs.Empty);
            };
            recyclerOnScrollListener.TopItemVisible += (sender, events) => {
                if (this.topItemVisible != null)
                    this.topItemVisible(this, EventArgs.Empty);
            };

            RecyclerView list = new RecyclerView(this.Context);
            list.SetLayoutManager(layoutManager);
            list.SetAdapter(this.QuestionAdapter);
            list.AddOnScrollListener(recyclerOnScrollListener);
            // The list fills the parent in both directions, so scrolling happens inside the list.
            this.AddView(list, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            this.QuestionRecyclerView = list;

            this.QuestionAdapter.DataBind();
        }

        /// <summary>
        /// Needs a prior DataBind, because QuestionAdapter is null before it. Only the filter,
        /// validation mode and question information change here. Settings, data and the expand and
        /// centre flags keep the values from the last DataBind.
        /// </summary>
        public void Rebind(ChecklistQuestionInformation questionInfo, ChecklistQuestionFilters filter) {
            this.QuestionAdapter.Filter = filter;
            this.QuestionAdapter.ValidationModeEnabled = this.ValidationModeEnabled;
            this.QuestionAdapter.UpdateChecklistQuestionInformation(questionInfo);
            this.QuestionAdapter.DataBind();
        }

        /// <summary>
        /// These forwarders pass the adapter's sender through unchanged, unlike the scroll events,
        /// which use this control as sender.
        /// </summary>
        private void Adapter_CategoryClicked(object sender, ViewHolderEventArgs<QuestionEntity> e) {
            if (this.categoryClicked != null)
                this.categoryClicked(sender, e);
        }

        private void Adapter_QuestionAnswered(object sender, ViewHolderEventArgs<ChecklistAnswer> e) {
            if (this.questionAnswered != null)
                this.questionAnswered(sender, e);
        }

        private void Adapter_AnswerDetailsClicked(object sender, ViewHolderEventArgs<IChecklistQuestion> e) {
            if (this.answerDetailsClicked != null)
                this.answerDetailsClicked(sender, e);
        }
    }
}
