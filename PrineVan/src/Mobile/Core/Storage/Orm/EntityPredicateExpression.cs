using System;

using System.Linq.Expressions;

namespace PrineVan.Mobile.Core.Storage.Orm
{
    /// <summary>
    /// IEntityPredicateExpression implements<see cref="PrineVan.Mobile.Core.Storage.Orm.IEntityPredicateExpression "/>
    /// </summary>
    /// <typeparam name="TEntity">
    /// The type of entity that is to be used by this predicate expression,
    /// the given entity allows the expression to be checked against the
    /// type and then matched with the given entity
    /// </typeparam>
    public class EntityPredicateExpression<TEntity> : IEntityPredicateExpression
    {
        /// <summary>
        /// Gets the expression for evaluating whether or not an entity exists
        /// </summary>
        public Expression<Func<TEntity, bool>> Expression { get; private set; }

        /// <summary>
        /// Creates a new instance of the <see cref="EntityPredicateExpression"/> with the given expression.
        /// </summary>
        /// <param name="expression">Predicate used to compare against entities of the given type.  
        /// Must NOT be null, otherwise all entities or records will be returned.</param>
        public EntityPredicateExpression(Expression<Func<TEntity, bool>> expression)
        {
            // A null expression becomes a predicate that is always true, so this filter then
            // matches every entity.
            this.Expression = expression ?? (entity => true);
        }

        /// <summary>
        /// Allows for an EntityPredicateExpression to be converted implicitly to an Expression<Func<TEntity, bool>>
        /// </summary>
        /// <param name="value">An EntityPredicateExpression</param>
        /// <returns>The EntityPredicateExpression's expression</returns>
        public static implicit operator Expression<Func<TEntity, bool>>(EntityPredicateExpression<TEntity> value)
        {
            // A null wrapper throws here, because value is dereferenced.
            return value.Expression;
        }
    }
}
