/*
 * Chooses the icon drawable for a record row: a null record gets the error drawable, a record with
 * a recurrence pattern gets the reminder drawable only when built for the Tasks model group, and
 * any other record gets its small category icon.
 */
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Droid.Controls;

namespace PrineVan.Mobile.Droid.Adapters.MainViews.Record
{
    /// <summary>
    /// Lives in Droid since it references Resource IDs.
    /// </summary>
    internal class RecordImageProviderWithRecurrence : IRecordImageProvider
    {
        /// <summary>
        /// Set once at construction, so the recurrence check is on or off for the provider's whole
        /// life.
        /// </summary>
        private readonly WorkflowModelGroup workflowModelGroup;

        public RecordImageProviderWithRecurrence(WorkflowModelGroup workflowModelGroup)
        {
            this.workflowModelGroup = workflowModelGroup;
        }

        public int GetCategoryResourceId(RecordEntity record)
        {
            if (record == null)
            {
                return Resource.Drawable.rr_defaulterror;
            }

            if ((this.workflowModelGroup == WorkflowModelGroup.Tasks) && (record.HasRecurrencePattern()))
            {
                return Resource.Drawable.rr_reminder;
            }

            return record.WorkflowEntityName.GetCategoryIconResourceId(IconSize.Small);
        }
    }
}
