/*
 * Holds the filters, sort clauses and default filters of a form relationship lookup. The values
 * are set only in the constructor, and null arguments become empty sequences, so consumers can
 * enumerate each property without null checks.
 */
using System.Collections.Generic;
using System.Linq;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    /// <summary>
    /// A relationship lookup for mobile navigation support.
    /// </summary>
    public class RelationshipLookup : IFormRelationshipLookup
    {
        public IEnumerable<IModelFieldPredicateExpression> Filters
        {
            get;
            private set;
        }

        public IEnumerable<IModelFieldSortClause> Sorting
        {
            get;
            private set;
        }

        public IEnumerable<IModelFieldPredicateExpression> DefaultFilters
        {
            get;
            private set;
        }

        /// <summary>
        /// The two-argument form leaves DefaultFilters empty.
        /// </summary>
        public RelationshipLookup(IEnumerable<IModelFieldPredicateExpression> filters, IEnumerable<IModelFieldSortClause> sorting)
            : this(filters, sorting, null)
        {
        }

        public RelationshipLookup(
            IEnumerable<IModelFieldPredicateExpression> filters, 
            IEnumerable<IModelFieldSortClause> sorting, 
            IEnumerable<IModelFieldPredicateExpression> defaultFilters)
        {
            // Sequences are stored as given, not copied, so a caller that later changes the
            // underlying collection changes what these properties return.
            this.Filters = filters ?? Enumerable.Empty<IModelFieldPredicateExpression>();
            this.Sorting = sorting ?? Enumerable.Empty<IModelFieldSortClause>();
            this.DefaultFilters = defaultFilters ?? Enumerable.Empty<IModelFieldPredicateExpression>();
        }
    }
}
