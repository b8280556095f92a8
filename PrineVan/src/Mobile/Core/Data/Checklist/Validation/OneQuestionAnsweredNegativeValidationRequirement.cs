/*
 * Checklist-wide requirement carrying the NEGATIVE-ANSWER-REQUIRED code, created by
 * GetChecklistValidationRequirements when the checklist settings list that code.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class OneQuestionAnsweredNegativeValidationRequirement : IValidationRequirement<ChecklistQuestionInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.NEGATIVEANSWERREQUIRED;
            }
        }

        public bool Validate(ChecklistQuestionInformation entity)
        {
            return true;
        }
    }
}
