namespace PrineVan.Platform.Configuration.Forms
{
    /// <summary>
    /// How a relationship is shown; no member is read through it.
    /// </summary>
    public interface IFormRelationshipView
    {
    }
}
