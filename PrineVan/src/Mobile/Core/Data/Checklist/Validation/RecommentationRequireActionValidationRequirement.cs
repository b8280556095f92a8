/*
 * Checklist-wide requirement carrying the RECOMMENDATION-REQUIRE-ACTION-RESPONSE code;
 * GetChecklistValidationRequirements creates it for that settings code.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class RecommentationRequireActionValidationRequirement : IValidationRequirement<ChecklistQuestionInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.RECOMMENDATIONREQUIREACTIONRESPONSE;
            }
        }

        public bool Validate(ChecklistQuestionInformation entity)
        {
            return true;
        }
    }
}
