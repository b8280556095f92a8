/*
 * Outcome of validating one checklist question; Success is 0 and so the default.
 */
namespace PrineVan.Mobile.Core.Data.Checklist
{
    public enum ChecklistQuestionValidationResult
    {
        Success = 0,
        RequireAnswer,
        RequireFinding,
        RequireAction,
        RequiresDetail,
    }
}
