using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;

namespace PrineVan.Mobile.Core.Data
{
    public partial class TaskEntitiesRecordGrouping
    {
        public int GetGroupingCount()
        {
            return Repository.GetCount<RecordEntity>(RecordGroupingFilters.Build(workflows.Select(w => w.Name), null));
        }

        /// <summary>
        /// The active records of every workflow entity of the group in the given states (all
        /// states when none is given), in the group's default order.
        /// </summary>
        public IEnumerable<RecordEntity> GetGroupingRecords(params string[] status)
        {
            return Repository.GetCollection<RecordEntity>(RecordGroupingFilters.Build(workflows.Select(w => w.Name), status))
                .ApplyDefaultSorting(group);
        }
    }
}
