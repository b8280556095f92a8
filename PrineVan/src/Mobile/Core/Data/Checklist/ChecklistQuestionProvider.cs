/*
 * Abstract base for sources of checklist questions. The first instance constructed becomes the
 * static Current, and later instances leave it unchanged. Subclasses supply lookup of child
 * questions, with an optional recursive walk, and lookup by id.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Data.Checklist
{
    public abstract class ChecklistQuestionProvider : IChecklistQuestionProvider
    {
        /// <summary>
        /// Once set, this value never changes, because the setter is private and is used only when
        /// the value is null.
        /// </summary>
        public static IChecklistQuestionProvider Current { get; private set; }

        public ChecklistQuestionProvider()
        {
            if (Current == null)
            {
                Current = this;
            }
        }

        public abstract IEnumerable<IChecklistQuestion> GetChildrenQuestions(int parentId, bool recursive);

        public abstract IChecklistQuestion GetQuestionById(int id);
    }
}
