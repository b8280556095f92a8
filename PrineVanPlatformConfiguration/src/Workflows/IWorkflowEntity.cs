/*
 * A workflow entity ties a data model to display texts marked for internationalization and to its
 * workflow states. Each of those states points back to its entity through IWorkflowState.Entity,
 * so the two form a two-way link.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Attributes;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Platform.Configuration.Workflows
{
    public interface IWorkflowEntity
    {
        string Name { get; }
        IModel Model { get; }
        [Internationalizable]
        string Title { get; }
        [Internationalizable]
        string TitlePlural { get; }
        [Internationalizable]
        string Description { get; }
        IEnumerable<IWorkflowState> States { get; } 
    }
}
