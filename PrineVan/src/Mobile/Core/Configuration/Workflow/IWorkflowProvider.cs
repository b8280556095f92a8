/*
 * Workflow entity lookup: all of them, one by entity name, or those in a WorkflowModelGroup;
 * RecordGroupingCreator uses the by-name lookup.
 */
namespace PrineVan.Mobile.Core.Configuration.Workflow
{
    using System.Collections.Generic;

    using PrineVan.Platform.Configuration.Workflows;

    public interface IWorkflowProvider
    {
        IEnumerable<IWorkflowEntity> GetWorkflowEntities();

        IWorkflowEntity GetWorkflowEntity(string entityName);

        IEnumerable<IWorkflowEntity> GetWorkflowEntitiesByModelGroup(WorkflowModelGroup group);
    }
}
