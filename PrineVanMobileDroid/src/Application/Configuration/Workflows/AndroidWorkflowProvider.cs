using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Platform.Configuration.Workflows;

using AndroidApp = PrineVan.Mobile.Droid.Application.AndroidApplication.VelocityApplication;

namespace PrineVan.Mobile.Droid.Application.Configuration.Workflows
{
    /// <summary>
    /// Provides access to a database of all downloaded workflows.
    /// </summary>
    public class AndroidWorkflowProvider : WorkflowProvider
    {
        /// <summary>
        /// Gets the list of workflows.
        /// </summary>
        /// <returns>List of IWorkflowEntity</returns>
        public override IEnumerable<IWorkflowEntity> GetWorkflowEntities()
        {
            // Returns null, not an empty list, while no configuration has been loaded.
            var app = AndroidApp.Current;

            if (app?.Configuration != null)
            {
                return app.Configuration.Workflows;
            }

            return null;
        }

        /// <summary>
        /// Gets the workflow
        /// </summary>
        /// <returns>Workflow Entity</returns>
        public override IWorkflowEntity GetWorkflowEntity(string entityName)
        {
            var app = AndroidApp.Current;

            if (app?.Configuration != null)
            {
                // Name match ignores case under the current culture; the first match wins if names
                // repeat.
                return app.Configuration.Workflows
                    .FirstOrDefault(w => w.Name.Equals(entityName, System.StringComparison.CurrentCultureIgnoreCase));
            }

            return null;
        }
    }
}
