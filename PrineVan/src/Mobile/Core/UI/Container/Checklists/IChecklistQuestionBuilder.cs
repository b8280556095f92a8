/*
 * Builds the view of one checklist question for a question control, and later updates that view
 * with answers, detail state, highlighting and a root title.
 */
using PrineVan.Mobile.Core.Data.Checklist;

namespace PrineVan.Mobile.Core.UI.Container.Checklists
{
    public interface IChecklistQuestionBuilder
    {
        void BuildQuestion(IChecklistQuestionContainerControl control, ChecklistSettings settings, IChecklistQuestion question);

        void UpdateWithAnswer(ChecklistAnswer answer);

        void UpdateDetails(bool hasDetails);

        void Highlight(bool container, bool detail);

        string RootTitle { get; set; }
    }
}
