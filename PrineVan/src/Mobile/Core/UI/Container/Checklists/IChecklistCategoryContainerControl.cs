using System;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.UI.Controller;

namespace PrineVan.Mobile.Core.UI.Container.Checklists
{
    /// <summary>
    /// Disposable, so the owner must dispose it when finished with it.
    /// </summary>
    public interface IChecklistCategoryContainerControl : IMultiRelationshipData, IDisposable
    {
        ChecklistSettings Settings { get; }

        IChecklistQuestion Question { get; }

        string RootTitle { get; set; }

        /// <summary>
        /// The bulk methods apply one value across the category and return whether it was applied.
        /// A null value is allowed.
        /// </summary>
        bool BulkAnswer(int? value);

        bool BulkAnswerScore(int? value);

        bool BulkAnswerText(string text);

        /// <summary>
        /// Called when this view's visibility changes from collapsed (hidden) to expanded (visible)
        /// </summary>
        void OnCategoryViewBuilt();

        /// <summary>
        /// isExplicit separates a validation the user asked for from an automatic one.
        /// </summary>
        bool Validate(bool isExplicit);
    }
}
