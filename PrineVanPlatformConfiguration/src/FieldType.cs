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
        Binary = 9,

        // A plain string, kept apart from Text: the Android field builder treats the two apart.
        String = 10,

        // Older names of the same kinds, used by the hub's type mapping and its built-in Default
        // forms and models.
        AnsiText = Text,
        Bool = Boolean,
        Bit = Boolean,
        Number = Integer,
        Float = Double,
        Decimal = Money,
        TimeFrame = Time,
        Blob = Binary,
        Image = Binary,
        ImageData = Binary,
        Base64String = Binary
    }
}
