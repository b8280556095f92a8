/*
 * A data model mapped to a table, holding fields and relationships to other models, and flagged
 * when internationalizable.
 */
using System.Collections.Generic;

namespace PrineVan.Platform.Configuration.Models
{
    public interface IModel : IModelComponent
    {
        string Name { get; }
        bool Internationalizable { get; }
        IEnumerable<IModelField> Fields { get; }
        IEnumerable<IModelRelationship> Relationships { get; }
        string TableName { get; }
    }
}
