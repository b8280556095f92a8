/*
 * A padded card with three stacked rows: the checklist title, an optional audit number, and a
 * progress line. InitializeSummary stores the root question id, question information and settings,
 * then fills the rows. The progress text is always computed from those stored values, so
 * UpdateChecklistQuestionInformation swaps the information and recomputes it, and
 * UpdateAnswerSummary recomputes it for a new filter.
 */
namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist {
    using Android.Content;
    using Android.Support.V4.Content;
    using Android.Views;
    using Android.Widget;

    using PrineVan.Mobile.Core.Configuration;
    using PrineVan.Mobile.Core.Data.Checklist;

    public class ChecklistSummaryControl : LinearLayout {
        /// <summary>
        /// These values stay unset until InitializeSummary runs. Both update methods read them, so
        /// InitializeSummary must be called first.
        /// </summary>
        protected int RootQuestionID { get; private set; }

        protected ChecklistQuestionInformation ChecklistQuestionInfomation { get; private set; }

        protected ChecklistSettings ChecklistSettings { get; private set; }

        protected TextView ChecklistTitleTextView { get; private set; }

        protected TextView AuditNumberTextView { get; private set; }

        protected TextView ChecklistProgressTextView { get; private set; }

        public ChecklistSummaryControl(Context context) : base(context) {
            this.Orientation = Orientation.Vertical;

            this.Background = ContextCompat.GetDrawable(this.Context, Resource.Drawable.form_list_touch_feedback);

            // The padding is in pixels from dimension resources and is truncated to int.
            int topPadding = (int)this.Resources.GetDimension(Resource.Dimension.checklist_summary_padding_top);
            int bottomPadding = (int)this.Resources.GetDimension(Resource.Dimension.checklist_summary_padding_bottom);
            int leftPadding = (int)this.Resources.GetDimension(Resource.Dimension.checklist_summary_padding_left);
            int rightPadding = (int)this.Resources.GetDimension(Resource.Dimension.checklist_summary_padding_right);
            this.SetPadding(leftPadding, topPadding, rightPadding, bottomPadding);

            // All three rows share the same colour and text size. The size is passed as pixels
            // because GetDimension already returns pixels.
            this.ChecklistTitleTextView = new TextView(this.Context);
            this.ChecklistTitleTextView.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.foreground_material_dark)));
            this.ChecklistTitleTextView.SetTextSize(Android.Util.ComplexUnitType.Px, this.Resources.GetDimension(Resource.Dimension.form_row_title_text));
            AddView(ChecklistTitleTextView);

            this.AuditNumberTextView = new TextView(this.Context);
            this.AuditNumberTextView.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.foreground_material_dark)));
            this.AuditNumberTextView.SetTextSize(Android.Util.ComplexUnitType.Px, this.Resources.GetDimension(Resource.Dimension.form_row_title_text));
            AddView(this.AuditNumberTextView);

            this.ChecklistProgressTextView = new TextView(this.Context);
            this.ChecklistProgressTextView.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.foreground_material_dark)));
            this.ChecklistProgressTextView.SetTextSize(Android.Util.ComplexUnitType.Px, this.Resources.GetDimension(Resource.Dimension.form_row_title_text));
            AddView(this.ChecklistProgressTextView);
        }

        public void InitializeSummary(string title, string number, int rootQuestionId, ChecklistQuestionInformation checklistInformation, ChecklistSettings settings, ChecklistQuestionFilters filter) {
            this.RootQuestionID = rootQuestionId;
            this.ChecklistQuestionInfomation = checklistInformation;
            this.ChecklistSettings = settings;

            this.ChecklistTitleTextView.Text = title;
            // A null or empty number hides the row with Gone, which also frees its space, so the
            // progress line sits directly under the title.
            if (!string.IsNullOrEmpty(number)) {
                this.AuditNumberTextView.Text = number;
                this.AuditNumberTextView.Visibility = ViewStates.Visible;
            }
            else
                this.AuditNumberTextView.Visibility = ViewStates.Gone;

            this.UpdateAnswerSummary(filter);
        }

        public void UpdateChecklistQuestionInformation(ChecklistQuestionInformation updatedChecklistInfo, ChecklistQuestionFilters filter) {
            this.ChecklistQuestionInfomation = updatedChecklistInfo;

            this.UpdateAnswerSummary(filter);
        }

        /// <summary>
        /// The progress text is rebuilt on every call from the root question, settings and the
        /// given filter, and nothing is cached between calls.
        /// </summary>
        public void UpdateAnswerSummary(ChecklistQuestionFilters filter) {
            this.ChecklistProgressTextView.Text = this.ChecklistQuestionInfomation.GetChecklistProgressString(this.RootQuestionID, this.ChecklistSettings, filter);
        }
    }
}
