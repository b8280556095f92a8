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
        UnhandledException = 130,
        Action = 200,

        // Names the Android screens use: short level names, and screen loads and login attempts
        // recorded as user actions.
        Info = Information,
        Warn = Warning,
        Activity = Action,
        Login = Action
    }
}
