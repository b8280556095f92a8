using System;
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Tools {

    /// <summary>
    /// Utility class that tracks whether an entity gets updated via MarkUpdated.
    /// </summary>
    /// <typeparam name="TEntity">Type of entity being tracked</typeparam>
    public class EntityUpdateTracker<TEntity> : IEntityUpdateTracker<TEntity> where TEntity : class, IEntity, new() {

        protected ICollection<TEntity> Entities { get; private set; }
        protected ICollection<TEntity> UpdatedEntities { get; private set; }

        /// <summary>
        /// Creates a new instance of the <see cref="EntityUpdateTracker{TEntity}" /> class
        /// using entities that match the filters.
        /// </summary>
        public EntityUpdateTracker( params IEntityPredicateExpression[] filters ) {
            // Entities are loaded once at construction, so rows added later are not tracked.
            Entities = GetEntities( filters );
            UpdatedEntities = new List<TEntity>();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="EntityUpdateTracker{TEntity}" /> class
        /// containing the input entities.
        /// </summary>
        public EntityUpdateTracker( ICollection<TEntity> entities ) {
            // A null collection becomes an empty list. The given collection is used as is and
            // entries are removed from it as they are marked.
            Entities = entities ?? new List<TEntity>();
            UpdatedEntities = new List<TEntity>();
        }

        void IEntityUpdateTracker<TEntity>.MarkUpdated( TEntity entity ) {
            MarkUpdated( entity );
        }

        protected virtual void MarkUpdated( TEntity entity ) {
            // Only tracked entities are recorded; marking the same entity twice adds it once,
            // since the first call removes it from Entities.
            if( Entities.Contains( entity ) ) {
                UpdatedEntities.Add( entity );
                Entities.Remove( entity );
            }
        }

        IEnumerable<TEntity> IEntityUpdateTracker<TEntity>.GetUpdatedEntities() {
            return GetUpdatedEntities();
        }

        protected virtual IEnumerable<TEntity> GetUpdatedEntities() {
            return UpdatedEntities;
        }

        IEnumerable<TEntity> IEntityUpdateTracker<TEntity>.GetUnalteredEntities() {
            return GetUnalteredEntities();
        }

        protected virtual IEnumerable< TEntity > GetUnalteredEntities() {
            return Entities;
        }

        protected virtual ICollection< TEntity > GetEntities( params IEntityPredicateExpression[] filters ) {
            return Repository.GetCollection<TEntity>( filters );
        }
    }
}
