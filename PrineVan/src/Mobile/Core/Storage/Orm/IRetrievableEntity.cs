namespace PrineVan.Mobile.Core.Storage.Orm
{
    /// <summary>
    /// Implement this on entities who want to know when they are freshly returned from the database (aka "Just-in-time updates")
    /// </summary>
    internal interface IRetrievableEntity
    {
        /// <summary>
        /// Called right after an entity is read from the database.
        /// </summary>
        void WasRetrieved();
    }
}
