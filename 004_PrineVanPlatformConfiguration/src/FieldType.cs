namespace PrineVan.Platform.Configuration
{
    /// <summary>
    /// Numeric values may be persisted, so existing members must keep their numbers.
    /// </summary>
    public enum FieldType
    {
        Text = 0,
        Boolean = 1,
        Integer = 2,
        Double = 3,
        Money = 4,
        Date = 5,
        Time = 6,
        DateTime = 7,
        Guid = 8,
        Binary = 9
    }
}
