/*
 * An immutable sort instruction on a model field. The sort direction is itself a configuration
 * expression that yields a bool.
 */
using System;
using PrineVan.Core.Configuration.Expressions;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    public class ModelFieldSortClause : IModelFieldSortClause
    {
        public IModelPath<IModelField> Subject { get; private set; }

        public IConfigurationExpression<bool> Ascending { get; private set; }

        public ModelFieldSortClause(IModelPath<IModelField> field) : this(field, null)
        {
        }

        public ModelFieldSortClause(IModelPath<IModelField> field, IConfigurationExpression<bool> ascending)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            this.Subject = field;
            // A missing direction becomes a literal true expression. As a result, Ascending is
            // never null and sorting defaults to ascending.
            this.Ascending = ascending ?? new LiteralValueConfigurationExpression<bool>(true);
        }

        /// <summary>
        /// An explicit interface member that exposes the direction expression as the clause's
        /// general expression.
        /// </summary>
        IConfigurationExpression IModelExpression<IModelField>.Expression
        {
            get { return this.Ascending; }
        }
    }
}
