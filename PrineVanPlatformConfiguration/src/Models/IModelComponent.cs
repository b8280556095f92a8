namespace PrineVan.Platform.Configuration.Models
{
    /// <summary>
    /// A model, model field or model relationship.
    /// </summary>
    public interface IModelComponent
    {
    }
}
