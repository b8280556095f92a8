/*
 * Provides a record grouping with nothing in it: a blank identifier and name, a count of zero, and
 * no records for any status filter.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Data
{
    public class EmptyWorkflowEntityRecordGrouping : IRecordGrouping
    {
        public string GroupIdentifier => string.Empty;
        public string GroupingDisplayName => string.Empty;

        public int GetGroupingCount()
        {
            return 0;
        }

        public IEnumerable<RecordEntity> GetGroupingRecords(params string[] status)
        {
            return System.Linq.Enumerable.Empty<RecordEntity>();
        }
    }
}
