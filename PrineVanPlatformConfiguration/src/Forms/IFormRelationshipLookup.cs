/*
 * Describes how related records are looked up: predicate filters on model fields, sort clauses,
 * and a separate set of default filters.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Platform.Configuration.Forms
{
    public interface IFormRelationshipLookup
    {
        IEnumerable<IModelFieldPredicateExpression> Filters { get; }
        IEnumerable<IModelFieldSortClause> Sorting { get; }
        IEnumerable<IModelFieldPredicateExpression> DefaultFilters { get; }
    }
}
