/*
 * Per-answer requirement carrying the NEGATIVE-ANSWER-REQUIRE-RECOMMENDATION code;
 * GetYesNoValidationRequirements creates it for that settings code, alongside the other
 * negative-answer rules.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class NegativeAnswerRequireRecommendationValidationRequirement : IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.NEGATIVEANSWERREQUIRERECOMMENDATION;
            }
        }

        public bool Validate(ChecklistQuestionInformation.AnswerInformation entity)
        {
            return true;
        }
    }
}
