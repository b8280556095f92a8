/*
 * Splits entities into those marked through MarkUpdated and those left unaltered.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Tools
{
    public interface IEntityUpdateTracker<TEntity> where TEntity : IEntity, new()
    {
        void MarkUpdated(TEntity entity);

        IEnumerable<TEntity> GetUpdatedEntities();

        IEnumerable<TEntity> GetUnalteredEntities();
    }
}
