/*
 * Looks up workflow entities by name from WorkflowProvider.Current, and states by name within an
 * entity. Both compare names case-insensitively in the current culture and take the first match.
 */
using System.Linq;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.Linq;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Mobile.Hub.Configuration.Workflows
{
    public static class WorkflowEntityUtilities
    {
        public static IWorkflowEntity GetEntityByName(string name)
        {
            var workflows = WorkflowProvider.Current.GetWorkflowEntities();
            return workflows.IsNotEmpty() ?
                workflows.Where(w => w.Name.Equals(name, System.StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault() : null;
        }

        /// <summary>
        /// Returns null for a null workflow, an empty state list or no match. Because of this, it
        /// can be chained directly after GetEntityByName.
        /// </summary>
        public static IWorkflowState GetStateByName(this IWorkflowEntity workflow, string stateName)
        {
            return (workflow != null && workflow.States.IsNotEmpty()) ?
                workflow.States.Where(s => s.Name.Equals(stateName, System.StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault() : null;
        }
    }
}
