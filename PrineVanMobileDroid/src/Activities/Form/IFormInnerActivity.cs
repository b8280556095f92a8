namespace PrineVan.Mobile.Droid.Activities.Form
{
    /// <summary>
    /// Marks a screen opened from inside a form, which a locked application does not bounce.
    /// </summary>
    public interface IFormInnerActivity
    {
    }
}
