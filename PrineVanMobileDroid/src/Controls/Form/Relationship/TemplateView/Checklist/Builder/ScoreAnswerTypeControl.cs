using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Data.Checklist;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist.Builder
{
    /// <summary>
    /// Score answer picked from a spinner: an empty first row, then the scores by ascending Value,
    /// then an optional N/A row last.
    /// </summary>
    internal class ScoreAnswerTypeControl : BaseAnswerTypeControl
    {
        // subclass
        protected override int AnswerTypeViewLayoutId { get { return Resource.Layout.checklist_question_answer_score; } }

        // properties
        protected Spinner AnswerScore { get; private set; }
        protected ArrayAdapter<string> ScoreAdapter { get; private set; }

        public ScoreAnswerTypeControl(Context context, IChecklistQuestion question, ChecklistSettings checklistSettings, ChecklistQuestionInformation.AnswerInformation answerInfo)
            : base(context, question, checklistSettings, answerInfo)
        {

        }

        /// <summary>
        /// If Scores is null the spinner gets no adapter, and the selection handler and
        /// DataBindAnswer read Scores and ScoreAdapter regardless.
        /// </summary>
        protected override void OnCreate(View view)
        {
            base.OnCreate(view);

            this.AnswerScore = view.FindViewById<Spinner>(Resource.Id.answer_score_spinner);

            if (this.ChecklistSettings.Scores != null)
            {
                var items = new List<string>();

                // add the first empty value
                items.Add(string.Empty);

                //add an item for each score defined in settings
                items.AddRange(this.ChecklistSettings.Scores.OrderBy(s => s.Value).Select(s => string.Format("{0} - {1}", s.Value, s.Text)));

                //Add N/A value if settings say so
                if (this.ChecklistSettings.IncludeNAForScore)
                {
                    items.Add(this.Resources.GetString(Resource.String.checklist_question_nonApplicable));
                }

                this.ScoreAdapter = new ArrayAdapter<string>(this.Context, Resource.Layout.spinner_layout, items);
                this.AnswerScore.Adapter = this.ScoreAdapter;
                // Passing false for animate selects the empty row at start.
                this.AnswerScore.SetSelection(0, false);
            }
        }

        /// <summary>
        /// The handler is attached after the first bind so the initial SetSelection calls do not
        /// count as user answers.
        /// </summary>
        protected override void OnCreated(View view)
        {
            this.AnswerScore.ItemSelected += AnswerScore_ItemSelected;
        }

        private void AnswerScore_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Check N/A first: with N/A enabled the last row lies past the scores. Example: 3
            // scores give rows 0 empty, 1 to 3 scores, 4 N/A.
            if (this.ChecklistSettings.IncludeNAForScore && e.Position == this.ScoreAdapter.Count - 1)
            {
                //Last element is N/A
                AnswerUtilities.SetScoreAnswer(this.CurrentAnswer, -1);
            }
            else if (e.Position > 0)
            {
                // subtract 1 since we added an empty element at the beginning of the collection
                var score = this.ChecklistSettings.Scores.OrderBy(s => s.Value).ElementAt(e.Position - 1);

                // The score's ScoreID is stored, not its Value or row index.
                AnswerUtilities.SetScoreAnswer(this.CurrentAnswer, score.ScoreID);
            }
            else
            {
                // Choosing the empty row clears the score.
                AnswerUtilities.SetScoreAnswer(this.CurrentAnswer, null);
            }

            UpdateAnswer(this.CurrentAnswer, true);
        }

        protected override void DataBindAnswer()
        {
            var score = this.CurrentAnswer.Score;

            // score is not defined, so it must be the empty value
            if (!score.HasValue)
            {
                this.AnswerScore.SetSelection(0, false);
            }
            // check if settings say that its ok to have a "not applicable" and so is the score
            else if (this.ChecklistSettings.IncludeNAForScore && this.CurrentAnswer.Score == -1)
            {
                //N/A value is stored as the last element
                this.AnswerScore.SetSelection(this.ChecklistSettings.Scores.Count() + 1, false);
            }
            else 
            {
                // everything else, just match the score id with the drop down
                var score_id = this.CurrentAnswer.Score.Value;

                // Start at 1 to skip the empty row; the same ascending Value order as the adapter
                // keeps indexes aligned. An unmatched id leaves the selection as it was.
                var i = 1;

                foreach (var score_question in this.ChecklistSettings.Scores.OrderBy(s => s.Value))
                {
                    if (score_question.ScoreID == score_id)
                    {
                        this.AnswerScore.SetSelection(i, false);
                        break;
                    }

                    i++;
                }
            }
        }
    }
}
