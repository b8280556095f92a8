/*
 * Creates a question control from the settings, the question, its information, its parent entity,
 * the relationship and the configuration context.
 */
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Container.Checklists
{
    public interface IChecklistQuestionContainerProvider
    {
        /// <summary>
        /// The expanded parameter defaults to true; defaults bind at the call site, so calls
        /// through this interface that omit it pass true.
        /// </summary>
        IChecklistQuestionContainerControl Create(ChecklistSettings settings, IChecklistQuestion question,
            ChecklistQuestionInformation information, EntityParentInformation parentInfo, IFormRelationship relationship, IConfigurationContext configContext, bool expanded = true);
    }
}
