/*
 * Stores one entity type, with create, update and delete for a single entity, and filtered delete,
 * retrieval and counting.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Storage.Orm
{
    /// <summary>
    /// The new() constraint lets an implementation create a TEntity itself, for example when
    /// reading one back from storage.
    /// </summary>
    public interface IEntityStorage<TEntity> where TEntity : class, IEntity, new()
    {
        bool Create(TEntity entity);
        bool Update(TEntity entity);
        bool Delete(TEntity entity);

        int Delete(IEnumerable<IEntityPredicateExpression> filters);

        TEntity Retrieve<TKey>(TKey primaryKey);

        ICollection<TEntity> Retrieve(IEnumerable<IEntityPredicateExpression> filters,
            IEnumerable<IEntitySortClause> sortBy, int maxEntityCount);

        /// <summary>
        /// Unlike the overload above, this one takes an entity count and a step instead of a single
        /// maximum count.
        /// </summary>
        ICollection<TEntity> Retrieve(IEnumerable<IEntityPredicateExpression> filters,
            IEnumerable<IEntitySortClause> sortBy, int entityCount, int step);

        int Count(IEnumerable<IEntityPredicateExpression> filters);
    }
}
