/*
 * Builds the answer control for a checklist question from the checklist settings and the
 * question's answer information.
 */
using PrineVan.Mobile.Core.Data.Checklist;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist.Builder
{
    public interface IChecklistAnswerTypeBuilder
    {
        IAnswerTypeControl BuildAnswerTypeControl(IChecklistQuestion question, ChecklistSettings checklistSettings, ChecklistQuestionInformation.AnswerInformation answerInfo);
    }
}
