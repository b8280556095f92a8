/*
 * Checklist-wide check that every entry in AnswersInformation is answered; one unanswered entry
 * fails it, and an empty answer set passes because Any finds nothing.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    using System.Linq;

    public class AllQuestionsRequireAnswerValidationRequirement : IValidationRequirement<ChecklistQuestionInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.ALLQUESTIONREQUIREANSWER;
            }
        }

        public bool Validate(ChecklistQuestionInformation entity)
        {
            return !entity.AnswersInformation.Values.Any(a => !a.Answered);
        }
    }
}
