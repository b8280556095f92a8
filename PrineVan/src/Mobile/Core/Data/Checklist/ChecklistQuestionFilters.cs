/*
 * Filters for listing checklist questions by answer state, required actions or findings, and
 * action due state. Aliases share values, so comparisons treat them as the same filter, and None
 * and All, both 0, are the default.
 */
namespace PrineVan.Mobile.Core.Data.Checklist
{
    public enum ChecklistQuestionFilters
    {
        All,

        Unanswer,

        NegativeAnswer,

        RequireActions,

        RequireFindings,

        Yes,

        NotApplicable,

        OverdueActions,

        PendingDueActions,

        // Names the Android screens use for the filters above.
        None = All,
        UnansweredQuestions = Unanswer,
        Incompleted = Unanswer,
        MissingAnswer = Unanswer,
        NoAnswers = NegativeAnswer,
        No = NegativeAnswer,
        ActionRequired = RequireActions,
        MissingActions = RequireActions,
        FindingRequired = RequireFindings,
    }
}
