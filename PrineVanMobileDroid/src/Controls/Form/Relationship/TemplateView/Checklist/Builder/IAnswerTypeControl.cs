/*
 * Disposable control for one checklist answer type. It raises events when a question is answered
 * or answer details are clicked, and it accepts answer updates and a details-required flag.
 */
using System;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist.Builder
{
    public interface IAnswerTypeControl : IDisposable
    {
        event EventHandler<ViewHolderEventArgs<ChecklistAnswer>> QuestionAnswered;

        event EventHandler<ViewHolderEventArgs<IChecklistQuestion>> AnswerDetailsClicked;

        bool AnswerDetailsRequired { get; set; }

        void UpdateAnswer(ChecklistAnswer answer);
    }
}
