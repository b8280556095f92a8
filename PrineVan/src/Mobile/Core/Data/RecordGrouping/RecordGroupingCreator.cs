/*
 * Picks the record grouping for a workflow entity name: entities in the Task group share one
 * group-wide grouping, any other entity gets one of its own, and a null provider gives an empty
 * grouping.
 */
namespace PrineVan.Mobile.Core.Data.RecordGrouping
{
    using Configuration.Workflow;

    using PrineVan.Platform.Configuration.Workflows;

    public static class RecordGroupingCreator
    {
        public static IRecordGrouping CreateRecordGrouping(string entityName, IWorkflowProvider workflowProvider)
        {
            if (workflowProvider != null)
            {
                var workflow = workflowProvider.GetWorkflowEntity(entityName);

                // Any Task-group entity name yields a TaskEntitiesRecordGrouping for the whole
                // Task group rather than one for that single entity.
                if (workflow.GetWorkflowModelGroup() == WorkflowModelGroup.Task)
                {
                    return RecordGroupingCreator.CreateRecordGrouping(WorkflowModelGroup.Task, workflowProvider);
                }
                else
                {
                    return RecordGroupingCreator.CreateSingleEntityGroupingFromWorkflow(workflow);
                }
            }

            return new EmptyWorkflowEntityRecordGrouping();
        }

        /// <summary>
        /// Handles only WorkflowModelGroup.Task and returns null for other groups; the public
        /// overload calls it only with Task.
        /// </summary>
        private static IRecordGrouping CreateRecordGrouping(WorkflowModelGroup workflowGroup, IWorkflowProvider workflowProvider)
        {
            if (workflowGroup == WorkflowModelGroup.Task)
            {
                return new TaskEntitiesRecordGrouping(workflowProvider, workflowGroup);
            }

            return null;
        }
  
        private static IRecordGrouping CreateSingleEntityGroupingFromWorkflow(IWorkflowEntity workflow)
        {
            return new SingleWorkflowEntityRecordGrouping(workflow);
        }
    }
}
