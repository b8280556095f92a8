/*
 * Per-answer rule mirroring the negative-answer action check for YesNoOther 1: an answered Yes/No
 * question with that value must have an action, and all other answers pass. Example: YesNoOther 0
 * without an action returns true here.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class PositiveAnswerRequireActionValidationRequirement : IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.POSITIVEANSWERREQUIREACTION;
            }
        }

        public bool Validate(ChecklistQuestionInformation.AnswerInformation entity)
        {
            if (entity.Answered && entity.QuestionType == ChecklistQuestionType.YesNo && entity.Answer.YesNoOther == 1)
            {
                return entity.HasAction;
            }

            return true;
        }
    }
}
