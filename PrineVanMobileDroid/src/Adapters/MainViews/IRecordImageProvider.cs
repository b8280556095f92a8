/*
 * Maps a record entity to an integer category resource id.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Droid.Adapters.MainViews
{
    interface IRecordImageProvider
    {
        int GetCategoryResourceId(RecordEntity record);
    }
}
