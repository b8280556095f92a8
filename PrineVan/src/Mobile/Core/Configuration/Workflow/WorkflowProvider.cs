/*
 * Abstract workflow source whose first constructed instance becomes the shared Current read by the
 * configuration helpers. Filtering by model group turns the group into a table name and compares
 * it with each workflow's model table ignoring case; for Unknown the empty name matches only
 * models whose table name is itself empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Mobile.Core.Configuration.Workflow
{
	public abstract class WorkflowProvider : IWorkflowProvider
	{
		public WorkflowProvider()
		{
			if (Current == null)
			{
				Current = this;
			}
		}

		#region IWorkflowProvider implementation

		public static IWorkflowProvider Current { get; private set; }

		public abstract IEnumerable<IWorkflowEntity> GetWorkflowEntities();

		public abstract IWorkflowEntity GetWorkflowEntity(string entityName);

		public virtual IEnumerable<IWorkflowEntity> GetWorkflowEntitiesByModelGroup(WorkflowModelGroup group)
		{
			var workflows = GetWorkflowEntities();
			string tableName = group.GetTableName();

			return workflows.Where(w => w.Model != null && tableName.Equals(w.Model.TableName, StringComparison.CurrentCultureIgnoreCase));
		}

		#endregion
	}
}
