/*
 * Picks a record's small category icon from its workflow entity name; the record view holder falls
 * back to this when given no provider.
 */
using PrineVan.Mobile.Droid.Controls;
namespace PrineVan.Mobile.Droid.Adapters.MainViews.Record
{
    internal class DefaultRecordImageProvider : IRecordImageProvider
    {
        public int GetCategoryResourceId(PrineVan.Mobile.Core.Storage.Orm.Entity.RecordEntity record)
        {
            return record.WorkflowEntityName.GetCategoryIconResourceId(IconSize.Small);
        }
    }
}
