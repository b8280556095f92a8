namespace PrineVan.Mobile.Core.Data.Checklist
{
    /// <summary>
    /// Category is 0; values follow in order, and the validators branch on YesNo and Score.
    /// </summary>
    public enum ChecklistQuestionType
    {
        Category = 0,
        YesNo,
        Score,
        Text,
        MultipleChoice,

        // The checklist codes for the same types.
        CATEGORY = Category,
        YN = YesNo,
        YesNoQuestion = YesNo,
        NS = Score,
    }
}
