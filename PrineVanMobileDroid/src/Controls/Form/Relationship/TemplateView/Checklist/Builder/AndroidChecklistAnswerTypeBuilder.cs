/*
 * Maps a checklist question's type to the control that collects its answer. Yes/no, score and text
 * questions each get their own control, built with the same context, settings and answer
 * information. Any other question type returns null, so the caller receives no control for it.
 */
namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist.Builder {
    using Android.Content;

    using PrineVan.Mobile.Core.Configuration;
    using PrineVan.Mobile.Core.Data.Checklist;

    public class AndroidChecklistAnswerTypeBuilder : IChecklistAnswerTypeBuilder {
        protected Context Context { get; private set; }

        public AndroidChecklistAnswerTypeBuilder(Context context) {
            this.Context = context;
        }

        public IAnswerTypeControl BuildAnswerTypeControl(IChecklistQuestion question, ChecklistSettings checklistSettings, ChecklistQuestionInformation.AnswerInformation answerInfo) {
            switch (question.QuestionType) {
                case ChecklistQuestionType.YN:
                    return new YesNoAnswerTypeControl(this.Context, question, checklistSettings, answerInfo);
                case ChecklistQuestionType.NS:
                    return new ScoreAnswerTypeControl(this.Context, question, checklistSettings, answerInfo);
                case ChecklistQuestionType.Text:
                    return new TextAnswerTypeControl(this.Context, question, checklistSettings, answerInfo);
            }

            return null;
        }
    }
}
