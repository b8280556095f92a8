namespace PrineVan.Mobile.Hub.Context {
    /// <summary>
    /// Defines a shape for objects that are used to persist a context.
    /// </summary>
    public interface IPersistedContext {
        /// <summary>
        /// Gets the persisted data as an instance of the <see cref="Core.Context.PersistenceData"/> type.
        /// </summary>
        /// <returns>An instance of <see cref="Core.Context.PersistenceData"/>.</returns>
        IPersistenceData GetPersistenceData();
    }
}
