/*
 * Classifies a workflow by its model's table name, lowercased with the invariant culture; a null
 * workflow, model or table name, or any other name, gives Unknown.
 */
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Mobile.Core.Configuration.Workflow
{
	public static class WorkflowEntityExtensions
	{
		public static WorkflowModelGroup GetWorkflowModelGroup(this IWorkflowEntity workflow)
		{
			if (workflow != null &&
				workflow.Model != null &&
				workflow.Model.TableName != null)
			{
				switch (workflow.Model.TableName.ToLowerInvariant())
				{
					case "audit":
						return WorkflowModelGroup.Audit;

					case "incident":
						return WorkflowModelGroup.Incident;

					case "task":
						return WorkflowModelGroup.Task;
				}
			}

			return WorkflowModelGroup.Unknown;
		}
	}
}
