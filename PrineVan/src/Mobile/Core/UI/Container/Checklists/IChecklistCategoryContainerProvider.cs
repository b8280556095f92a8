/*
 * Creates the control for a checklist category from its question, the checklist settings, the form
 * relationship it sits in and the configuration context.
 */
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Container.Checklists
{
    public interface IChecklistCategoryContainerProvider
    {
        IChecklistCategoryContainerControl CreateCategoryControl(
            IChecklistQuestion question,
            ChecklistSettings settings,
            IFormRelationship relationship,
            IConfigurationContext context);
    }
}
