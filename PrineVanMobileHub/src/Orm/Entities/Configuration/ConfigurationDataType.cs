namespace PrineVan.Mobile.Hub.Orm.Entities.Configuration {
    /// <summary>
    /// Contains enumerations for configuation data types.
    /// </summary>
    internal enum ConfigurationDataType {
        /// <summary>
        /// Model data.
        /// </summary>
        Model = 1,

        /// <summary>
        /// Workflow data.
        /// </summary>
        Workflow = 2,

        /// <summary>
        /// Form data.
        /// </summary>
        Form = 3,

        /// <summary>
        /// View data.
        /// </summary>
        View = 4,

        /// <summary>
        /// Entity data.
        /// </summary>
        Entity = 5
    }
}
