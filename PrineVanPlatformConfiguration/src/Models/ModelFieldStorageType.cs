namespace PrineVan.Platform.Configuration.Models
{
    /// <summary>
    /// Selects whether ColumnName or the attribute members of a field apply.
    /// </summary>
    public enum ModelFieldStorageType
    {
        Column = 0,
        Attribute = 1,

        // The name the hub's built-in Default models use for a column of the local table.
        Local = Column
    }
}
