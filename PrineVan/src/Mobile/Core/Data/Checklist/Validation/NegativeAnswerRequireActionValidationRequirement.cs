/*
 * Per-answer rule: an answered Yes/No question whose YesNoOther is 0 must have an action.
 * Unanswered answers, other question types and any other YesNoOther value pass; for example
 * YesNoOther 1 with no action returns true.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class NegativeAnswerRequireActionValidationRequirement : IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.NEGATIVEANSWERREQUIREACTION;
            }
        }

        public bool Validate(ChecklistQuestionInformation.AnswerInformation entity)
        {
            if (entity.Answered && entity.QuestionType == ChecklistQuestionType.YesNo && entity.Answer.YesNoOther == 0)
            {
                return entity.HasAction;
            }

            return true;
        }
    }
}
