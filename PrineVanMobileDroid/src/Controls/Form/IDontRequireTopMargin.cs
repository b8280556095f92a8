namespace PrineVan.Mobile.Droid.Controls.Form
{
    /// <summary>
    /// Marks a container control that needs no top margin.
    /// </summary>
    public interface IDontRequireTopMargin
    {
    }
}
