/*
 * Maps a workflow model group back to its lowercase table name; Unknown or any other value gives
 * an empty string.
 */
namespace PrineVan.Mobile.Core.Configuration.Workflow
{
	public static class WorkflowModelGroupExtensions
	{
		public static string GetTableName(this WorkflowModelGroup workflowGroup)
		{
			switch (workflowGroup)
			{
				case WorkflowModelGroup.Task:
					return "task";

				case WorkflowModelGroup.Incident:
					return "incident";

				case WorkflowModelGroup.Audit:
					return "audit";

				default:
					return string.Empty;
			}
		}
	}
}
