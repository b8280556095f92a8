namespace PrineVan.Mobile.Droid.Activities
{
    /// <summary>
    /// Marks a screen that closes itself (splash, loading, locked record), so the lifecycle handler lets it close.
    /// </summary>
    public interface IAutomaticallyCloseActivity
    {
    }
}
