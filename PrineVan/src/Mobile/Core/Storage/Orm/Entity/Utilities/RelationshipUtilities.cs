using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities {

    /// <summary>
    /// Utilities for querying relationship entities.
    /// </summary>
    public static class RelationshipUtilities {

        /// <summary>
        /// Returns a collection of relationship entities from the TParentEntity to the parent Id.
        /// </summary>
        /// <typeparam name="TParentEntity">The parent entity type.</typeparam>
        /// <param name="parentId">The parent Id.</param>
        /// <param name="filters">Additional filters to apply</param>
        public static IEnumerable<RelationshipEntity> GetRelationships<TParentEntity>( int parentId, params IEntityPredicateExpression[] filters )
                where TParentEntity : IEntity {
            return GetRelationshipsInternal( EntityParentUtilities.GetParentType<TParentEntity>(), parentId, false, false, filters );
        }

        /// <summary>
        /// Returns a collection of relationship entities from the TParentEntity to the parent Id.
        /// </summary>
        /// <typeparam name="TParentEntity">The parent entity type.</typeparam>
        /// <param name="parentId">The parent Id.</param>
        /// <param name="includeInactive">If true inactive relationships will be included in results.</param>
        /// <param name="filters">Additional filters to apply</param>
        public static IEnumerable<RelationshipEntity> GetRelationships<TParentEntity>( int parentId, bool includeInactive, params IEntityPredicateExpression[] filters )
                where TParentEntity : IEntity {
            return GetRelationshipsInternal( EntityParentUtilities.GetParentType<TParentEntity>(), parentId, false, includeInactive, filters );
        }

        /// <summary>
        /// Returns a collection of relationship entities from the TParentEntity to the parent Id.
        /// </summary>
        /// <param name="parentType">The parent type.</param>
        /// <param name="parentId">The parent Id.</param>
        /// <param name="filters">Additional filters to apply</param>
        public static IEnumerable<RelationshipEntity> GetRelationships( string parentType, int parentId, params IEntityPredicateExpression[] filters ) {
            return GetRelationshipsInternal( parentType, parentId, false, false, filters );
        }

        /// <summary>
        /// Returns a collection of relationship entities from the TParentEntity to the parent Id.
        /// </summary>
        /// <param name="parentType">The parent type.</param>
        /// <param name="parentId">The parent Id.</param>
        /// <param name="includeInactive">If true inactive relationships will be included in results.</param>
        /// <param name="filters">Additional filters to apply</param>
        public static IEnumerable<RelationshipEntity> GetRelationships( string parentType, int parentId, bool includeInactive, params IEntityPredicateExpression[] filters ) {
            return GetRelationshipsInternal( parentType, parentId, false, includeInactive, filters );
        }

        /// <summary>
        /// Returns a collection of relationship entities that were created on or a child of TParentEntity at the parent Id.
        /// </summary>
        /// <typeparam name="TParentEntity">The parent entity type.</typeparam>
        /// <param name="rootParentId">The parent Id.</param>
        /// <param name="filters">Additional filters to apply</param>
        public static IEnumerable<RelationshipEntity> GetAllRelationships<TParentEntity>( int rootParentId, params IEntityPredicateExpression[] filters )
                where TParentEntity : IEntity {
            return GetRelationshipsInternal( EntityParentUtilities.GetParentType<TParentEntity>(), rootParentId, true, false, filters );
        }

        /// <summary>
        /// Returns a collection of relationship entities that were created on or a child of TParentEntity at the parent Id.
        /// </summary>
        /// <typeparam name="TParentEntity">The parent entity type.</typeparam>
        /// <param name="rootParentId">The parent Id.</param>
        /// <param name="includeInactive">If true inactive relationships will be included in results.</param>
        /// <param name="filters">Additional filters to apply</param>
        public static IEnumerable<RelationshipEntity> GetAllRelationships<TParentEntity>( int rootParentId, bool includeInactive, params IEntityPredicateExpression[] filters )
                where TParentEntity : IEntity {
            return GetRelationshipsInternal( EntityParentUtilities.GetParentType<TParentEntity>(), rootParentId, true, includeInactive, filters );
        }

        /// <summary>
        /// Returns a collection of relationship entities that were created on or a child of the parentType at the parent Id.
        /// </summary>
        /// <param name="rootParentType">The parent type.</param>
        /// <param name="rootParentId">The parent Id.</param>
        /// <param name="includeInactive">If true inactive relationships will be included in results.</param>
        /// <param name="filters">Additional filters to apply</param>
        public static IEnumerable<RelationshipEntity> GetAllRelationships( string rootParentType, int rootParentId, bool includeInactive, params IEntityPredicateExpression[] filters ) {
            return GetRelationshipsInternal( rootParentType, rootParentId, true, includeInactive, filters );
        }

        /// <summary>
        /// With rootParent the match is on the root parent columns, returning every relationship
        /// created anywhere under that root; otherwise only direct children match.
        /// </summary>
        private static IEnumerable<RelationshipEntity> GetRelationshipsInternal( string parentType, int parentId, bool rootParent, bool includeInactive, params IEntityPredicateExpression[] filters ) {
            List<IEntityPredicateExpression> relationFilters = new List<IEntityPredicateExpression>();
            if( rootParent ) {
                relationFilters.Add( new EntityPredicateExpression<RelationshipEntity>( r => r.RootParentId == parentId ) );
                relationFilters.Add( new EntityPredicateExpression<RelationshipEntity>( r => r.RootParentType == parentType ) );
            } else {
                relationFilters.Add( new EntityPredicateExpression<RelationshipEntity>( r => r.ParentId == parentId ) );
                relationFilters.Add( new EntityPredicateExpression<RelationshipEntity>( r => r.ParentType == parentType ) );
            }
            // Inactive rows are hidden unless asked for: EditActive counts null as active, while
            // Active must be exactly true.
            if( !includeInactive ) {
                relationFilters.Add( new EntityPredicateExpression<RelationshipEntity>( r => r.EditActive == null || r.EditActive == true ) );
                relationFilters.Add( new EntityPredicateExpression<RelationshipEntity>( r => r.Active == true ) );
            }
            // Rows the sync marked inactive are always excluded, even when includeInactive is
            // true; a null SyncActive counts as active.
            relationFilters.Add( new EntityPredicateExpression<RelationshipEntity>( r => r.SyncActive == null || r.SyncActive == true ) );
            if( filters != null ) {
                // Caller filters are added to the built-in ones rather than replacing them.
                relationFilters.AddRange( filters );
            }
            return Repository.GetCollection<RelationshipEntity>( relationFilters );
        }
    }
}
