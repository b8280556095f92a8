namespace PrineVan.Mobile.Hub.Configuration.Data {
    /// <summary>
    /// Available configuration data types.
    /// </summary>
    public enum ConfigurationEntityDataType {
        /// <summary>
        /// Agency data.
        /// </summary>
        Agency,

        /// <summary>
        /// Checklist data.
        /// </summary>
        Checklist,

        /// <summary>
        /// FAQ data.
        /// </summary>
        Faq,

        /// <summary>
        /// List Item data.
        /// </summary>
        ListItem,

        /// <summary>
        /// Location data.
        /// </summary>
        Location,

        /// <summary>
        /// Person data.
        /// </summary>
        Person,

        /// <summary>
        /// Unit data.
        /// </summary>
        Unit
    }
}
