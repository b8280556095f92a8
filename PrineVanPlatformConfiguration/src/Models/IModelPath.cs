namespace PrineVan.Platform.Configuration.Models
{
    /// <summary>
    /// Points at a model component; resolved by an IModelPathResolver.
    /// </summary>
    public interface IModelPath<out TTarget> where TTarget : IModelComponent
    {
    }
}
