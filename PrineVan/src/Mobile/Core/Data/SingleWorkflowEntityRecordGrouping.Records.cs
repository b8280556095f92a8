using System.Collections.Generic;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;

namespace PrineVan.Mobile.Core.Data
{
    public partial class SingleWorkflowEntityRecordGrouping
    {
        public int GetGroupingCount()
        {
            return Repository.GetCount<RecordEntity>(RecordGroupingFilters.Build(new[] { workflow.Name }, null));
        }

        /// <summary>
        /// The workflow's active records in the given states (all states when none is given), in
        /// the default order of the workflow's model group.
        /// </summary>
        public IEnumerable<RecordEntity> GetGroupingRecords(params string[] status)
        {
            return Repository.GetCollection<RecordEntity>(RecordGroupingFilters.Build(new[] { workflow.Name }, status))
                .ApplyDefaultSorting(workflow.GetWorkflowModelGroup());
        }
    }
}
