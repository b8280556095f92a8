/*
 * A workflow state belongs to one entity, has display texts and relationships, and links to other
 * states through transitions.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Attributes;

namespace PrineVan.Platform.Configuration.Workflows
{
    public interface IWorkflowState
    {
        string Name { get; }
        [Internationalizable]
        string Title { get; }
        [Internationalizable]
        string Description { get; }

        IEnumerable<IWorkflowRelationship> Relationships { get; }

        /// <summary>
        /// Each transition names a From and a To state, so the states and transitions form a
        /// directed graph.
        /// </summary>
        IEnumerable<IWorkflowTransition> Transitions { get; }

        IWorkflowEntity Entity { get; }
    }
}
