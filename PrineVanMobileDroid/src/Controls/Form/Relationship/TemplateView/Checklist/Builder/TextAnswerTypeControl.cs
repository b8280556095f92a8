/*
 * Free-text answer row. OnCreate finds the EditText, gives it a Done action, and copies the typed
 * text into CurrentAnswer when focus changes. DataBindAnswer writes CurrentAnswer.Text back into
 * the field.
 */
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Data.Checklist;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist.Builder
{
    internal class TextAnswerTypeControl : BaseAnswerTypeControl
    {
        // subclass
        protected override int AnswerTypeViewLayoutId { get { return Resource.Layout.checklist_question_answer_text; } }

        // properties
        protected EditText AnswerTextView { get; private set; }

        public TextAnswerTypeControl(Context context, IChecklistQuestion question, ChecklistSettings checklistSettings, ChecklistQuestionInformation.AnswerInformation answerInfo)
            : base(context, question, checklistSettings, answerInfo)
        {

        }

        protected override void OnCreate(View view)
        {
            base.OnCreate(view);

            this.AnswerTextView = view.FindViewById<EditText>(Resource.Id.answer_text);
            this.AnswerTextView.ImeOptions = ImeAction.Done;

            // we cannot use the TextChange event from the default TextView because the data bind will overwrite the
            // text typed by the user instead when an event is fired
            this.AnswerTextView.FocusChange += (a, b) =>
                {
                    // Runs on both gaining and losing focus. QuestionAnswered is raised only when
                    // SetTextAnswer returns true.
                    var text = this.AnswerTextView.Text;

                    if (AnswerUtilities.SetTextAnswer(this.CurrentAnswer, text))
                    {
                        UpdateAnswer(CurrentAnswer, true);
                    }
                };
        }

        protected override void DataBindAnswer()
        {
            // The field is written only when its text differs from the answer. A rebind with an
            // equal value therefore leaves the field untouched.
            if (this.AnswerTextView.Text != this.CurrentAnswer.Text)
            {
                this.AnswerTextView.Text = this.CurrentAnswer.Text;
            }
        }
    }
}
