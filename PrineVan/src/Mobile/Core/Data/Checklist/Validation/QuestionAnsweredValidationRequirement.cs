/*
 * Per-answer form of ALL-QUESTION-REQUIRE-ANSWER: an answer passes only if Answered is true. It
 * shares its Code with the checklist-wide AllQuestionsRequireAnswerValidationRequirement.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class QuestionAnsweredValidationRequirement : IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.ALLQUESTIONREQUIREANSWER;
            }
        }

        public bool Validate(ChecklistQuestionInformation.AnswerInformation entity)
        {
            return (entity.Answered);
        }
    }
}
