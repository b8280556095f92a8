namespace PrineVan.Platform.Configuration.Models
{
    /// <summary>
    /// Selects where a relationship is stored and which members describe it.
    /// </summary>
    public enum ModelRelationshipStorageType
    {
        Column = 0,
        RelatedColumn = 1,
        Junction = 2,
        Attribute = 3,

        // The name the hub's built-in Default models use for a column of the local table.
        Local = Column
    }
}
