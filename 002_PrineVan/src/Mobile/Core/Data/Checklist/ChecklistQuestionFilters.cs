namespace PrineVan.Mobile.Core.Data.Checklist
{
    /// <summary>
    /// Filters for which checklist questions are shown.
    /// </summary>
    public enum ChecklistQuestionFilters
    {
        All,

        Unanswer,

        NegativeAnswer,

        RequireActions,

        RequireFindings,
    }
}
