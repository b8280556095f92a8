namespace PrineVan.Mobile.Core.UI.Controller
{
    /// <summary>
    /// A control that builds its child containers itself, so the form builder skips them.
    /// </summary>
    public interface IBuildMyChildContainers
    {
    }
}
