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
        Overflow = 5,
        Finalize = 6,
        Close = 7,
        Transition = 8,
        Email = 9,
        GeoTag = 10,
        Print = 11,
        Continue = 12,
        OfflineInspections = 13,

        /// <summary>
        /// No action type was configured, or it is not known.
        /// </summary>
        None = -1
    }
}
