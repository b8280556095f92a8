/*
 * A checklist question with its type, texts and ListOrder, placed in a tree by RootQuestionId and
 * the nullable ParentQuestionId.
 */
namespace PrineVan.Mobile.Core.Data.Checklist
{
    using System;

    public interface IChecklistQuestion
    {
        int QuestionId { get; }

        int RootQuestionId { get; }

        int? ParentQuestionId { get; }

        ChecklistQuestionType QuestionType { get; }

        String QuestionText { get; }

        String HelpText { get; }

        String Reference { get; }

        int ListOrder { get; }
    }
}
