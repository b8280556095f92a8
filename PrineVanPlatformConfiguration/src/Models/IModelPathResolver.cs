/*
 * Turns a model path into the model component it points to.
 */
namespace PrineVan.Platform.Configuration.Models
{
    public interface IModelPathResolver
    {
        TTarget Resolve<TTarget>(IModelPath<TTarget> path) where TTarget : IModelComponent;
    }
}
