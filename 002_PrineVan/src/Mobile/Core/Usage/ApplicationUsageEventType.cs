namespace PrineVan.Mobile.Core.Usage
{
    /// <summary>
    /// Numbers are spaced so that thresholds compare by level. Debug (0) is lowest, Action (200)
    /// highest.
    /// </summary>
    public enum ApplicationUsageEventType
    {
        Debug = 0,
        Information = 100,
        Warning = 110,
        Error = 120,
        Action = 200
    }
}
