using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Data
{
    /// <summary>
    /// Filters shared by the workflow record groupings: the active records of the given workflow
    /// entities, narrowed to the given workflow states when any non-empty state is passed.
    /// </summary>
    internal static class RecordGroupingFilters
    {
        public static List<IEntityPredicateExpression> Build(IEnumerable<string> workflowNames, string[] status)
        {
            var names = workflowNames.ToList();
            var filters = new List<IEntityPredicateExpression>
            {
                new EntityPredicateExpression<RecordEntity>(r => names.Contains(r.WorkflowEntityName)),
                new EntityPredicateExpression<RecordEntity>(r => r.Active == true),
                new EntityPredicateExpression<RecordEntity>(r => r.SyncActive == null || r.SyncActive == true)
            };

            var states = (status ?? new string[0]).Where(s => !string.IsNullOrEmpty(s)).ToList();
            if (states.Any())
            {
                filters.Add(new EntityPredicateExpression<RecordEntity>(r => states.Contains(r.WorkflowEntityStateName)));
            }

            return filters;
        }
    }
}
