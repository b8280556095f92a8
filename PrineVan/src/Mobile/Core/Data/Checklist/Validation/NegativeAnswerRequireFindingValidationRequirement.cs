/*
 * Per-answer rule: an answered Yes/No question whose YesNoOther is 0 must have a finding, and
 * everything else passes. Example: answered Yes/No, YesNoOther 0, HasFinding false returns false;
 * the same answer left unanswered returns true.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class NegativeAnswerRequireFindingValidationRequirement : IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.NEGATIVEANSWERREQUIREFINDING;
            }
        }

        public bool Validate(ChecklistQuestionInformation.AnswerInformation entity)
        {
            if (entity.Answered && entity.QuestionType == ChecklistQuestionType.YesNo && entity.Answer.YesNoOther == 0)
            {
                return entity.HasFinding;
            }

            return true;
        }
    }
}
