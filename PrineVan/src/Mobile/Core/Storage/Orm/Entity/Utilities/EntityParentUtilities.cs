namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities
{
    /// <summary>
    /// Helper methods for working with parent-related logic of entities and objects
    /// </summary>
    public static class EntityParentUtilities
    {
        /// <summary>
        /// Gets the string name of an entity interface
        /// </summary>
        /// <typeparam name="TEntity"> Supplies an entity type </typeparam>
        /// <returns> A string identifier for the type of the entity, such as "Record" for a record entity </returns>
        public static string GetParentType<TEntity>() where TEntity : IEntity
        {
            // This is the plain type name without namespace, so two entity types with the same
            // name in different namespaces share one parent type string.
            return typeof(TEntity).Name;
        }


        /// <summary>
        /// Gets a parent object containing the base parent type and id, where root parent is the same value
        /// </summary>
        /// <param name="parentType"> Supplies the parent type name </param>
        /// <param name="parentId"> Supplies the parent id </param>
        /// <returns> Parent information with the root parent being the same as the parent parameters </returns>
        public static EntityParentInformation CreateParentInformation(string parentType, int parentId)
        {
            // Used for top-level parents, where the root is the parent itself.
            return CreateParentInformation(parentType, parentId, parentType, parentId);
        }


        /// <summary>
        /// Gets a parent object containing the base parent type and id, where root parent is the same value
        /// </summary>
        /// <param name="parentType"> Supplies the parent type name </param>
        /// <param name="parentId"> Supplies the parent id </param>
        /// <param name="rootParentType"> Supples the root parent type name </param>
        /// <param name="rootParentId"> Supplies the root parent id </param>
        /// <returns> Parent information with the root parent being the same as the parent parameters </returns>
        public static EntityParentInformation CreateParentInformation(string parentType, int parentId, string rootParentType, int rootParentId)
        {
            // Note the argument order: parent type, parent id, then root type and root id.
            return new EntityParentInformation
            {
                ParentId = parentId,
                ParentType = parentType,
                RootParentId = rootParentId,
                RootParentType = rootParentType
            };
        }


        /// <summary>
        /// Gets parent information from an existing relationship entity
        /// </summary>
        /// <param name="relationship"> Supplies the relationship that contains parent data </param>
        /// <returns> Parent information object of the parent and root parent from the relationship </returns>
        public static EntityParentInformation GetParentInfo(this RelationshipEntity relationship)
        {
            // Copies the relationship's own parent fields. The result describes the relationship's
            // parent, not the relationship itself.
            return new EntityParentInformation
            {
                ParentId = relationship.ParentId,
                ParentType = relationship.ParentType,
                RootParentId = relationship.RootParentId,
                RootParentType = relationship.RootParentType
            };
        }
    }
}
