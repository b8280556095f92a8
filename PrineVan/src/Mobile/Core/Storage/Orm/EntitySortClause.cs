using System;


namespace PrineVan.Mobile.Core.Storage.Orm
{
    /// <summary>
    /// IEntitySortClause implements<see cref="PrineVan.Mobile.Core.Storage.Orm.IEntitySortClause "/>
    /// </summary>
    public class EntitySortClause : IEntitySortClause
    {
        /// <summary>
        /// Gets the property used to sort
        /// </summary>
        public string Property { get; private set; }

        /// <summary>
        /// Gets whether or not the sort is ascending
        /// </summary>
        public bool Ascending { get; private set; }

        /// <summary>
        /// Creates a new instance of <typeparam name="EntitySortClause"/> by the given property name
        /// </summary>
        /// <param name="property">The property by which to sort by</param>
        public EntitySortClause(string property)
            : this(property, true)
        { }

        /// <summary>
        /// Creates a new instance of <typeparam name="EntitySortClause"/>
        /// </summary>
        /// <param name="property">The property by which to sort by</param>
        /// <param name="ascending">Whether or not the sort is ascending</param>
        public EntitySortClause(string property, bool ascending)
        {
            // A null or empty property is rejected at construction, so every clause that exists
            // names a property.
            if (String.IsNullOrEmpty(property))
                throw new ArgumentException("The name of the property used when sorting is required", "property");

            this.Property = property;
            this.Ascending = ascending;
        }
    }
}
