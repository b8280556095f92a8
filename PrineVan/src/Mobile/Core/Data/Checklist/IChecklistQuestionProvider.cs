/*
 * Navigates the question tree: one question by id, or a parent's children, recursively if asked.
 */
namespace PrineVan.Mobile.Core.Data.Checklist
{
    using System.Collections.Generic;

    public interface IChecklistQuestionProvider
    {
        IEnumerable<IChecklistQuestion> GetChildrenQuestions(int parentId, bool recursive);

        IChecklistQuestion GetQuestionById(int id);
    }
}
