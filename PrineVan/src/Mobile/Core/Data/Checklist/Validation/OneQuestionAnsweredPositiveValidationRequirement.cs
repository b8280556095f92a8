/*
 * Checklist-wide requirement carrying the POSITIVE-ANSWER-REQUIRED code, created by
 * GetChecklistValidationRequirements when the checklist settings list that code.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class OneQuestionAnsweredPositiveValidationRequirement : IValidationRequirement<ChecklistQuestionInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.POSITIVEANSWERREQUIRED;
            }
        }

        public bool Validate(ChecklistQuestionInformation entity)
        {
            return true;
        }
    }
}
