namespace PrineVan.Platform.Configuration.Forms
{
    /// <summary>
    /// Values may be stored in configuration, so members must keep their numbers.
    /// </summary>
    public enum FormActionType
    {
        Save = 0,
        Delete = 1,
        Schedule = 2,
        Begin = 3,
        Submit = 4,
        Overflow = 5
    }
}
