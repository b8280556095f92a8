/*
 * A workflow relationship has a value method, display texts, and minimum and maximum counts given
 * as nullable integer expressions evaluated later.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Attributes;

namespace PrineVan.Platform.Configuration.Workflows
{
    public interface IWorkflowRelationship
    {
        string Name { get; }
        WorkflowEntityValueMethod Method { get; }
        [Internationalizable]
        string Title { get; }
        [Internationalizable]
        string TitlePlural { get; }
        [Internationalizable]
        string Description { get; }
        /// <summary>
        /// Relationships nest, so a relationship can hold its own child relationships to any depth.
        /// </summary>
        IEnumerable<IWorkflowRelationship> Relationships { get; }
        IConfigurationExpression<int?> Minimum { get; }
        IConfigurationExpression<int?> Maximum { get; }
    }
}
