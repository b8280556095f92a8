/*
 * Groups the records of all workflow entities in one model group under a single localized task
 * title.
 */
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Mobile.Core.Data
{
    public partial class TaskEntitiesRecordGrouping : IRecordGrouping
    {
        private WorkflowModelGroup group;
        private string title;
        private IEnumerable<IWorkflowEntity> workflows;

        public TaskEntitiesRecordGrouping(IWorkflowProvider workflowProvider, WorkflowModelGroup group)
        {
            this.group = group;
            // The workflows are fetched from the provider once, at construction.
            workflows = workflowProvider.GetWorkflowEntitiesByModelGroup(group);
            title = ApplicationStringProvider.GetString("CategoryGrouping_Task_Title");
        }

        /// <summary>
        /// Identified by the first workflow's name, so the group must hold at least one workflow or
        /// First throws.
        /// </summary>
        public string GroupIdentifier => workflows.First().Name;

        public string GroupingDisplayName => title;
    }
}
