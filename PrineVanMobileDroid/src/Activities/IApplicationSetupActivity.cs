namespace PrineVan.Mobile.Droid.Activities
{
    /// <summary>
    /// Marks a screen of the application setup (partner, login, configuration loading), which is not remembered as the last activity and not redirected by the lifecycle handler.
    /// </summary>
    public interface IApplicationSetupActivity
    {
    }
}
