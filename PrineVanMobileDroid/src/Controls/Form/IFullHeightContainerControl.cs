namespace PrineVan.Mobile.Droid.Controls.Form
{
    /// <summary>
    /// Marks a container control that takes the full height of its parent.
    /// </summary>
    public interface IFullHeightContainerControl
    {
    }
}
