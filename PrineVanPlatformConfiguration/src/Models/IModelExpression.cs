/*
 * Pairs a path to a model component, resolvable through IModelPathResolver, with an expression
 * about it.
 */
using PrineVan.Platform.Configuration.Expressions;

namespace PrineVan.Platform.Configuration.Models
{
    public interface IModelExpression<TTarget> where TTarget : IModelComponent
    {
        IModelPath<TTarget> Subject { get; }
        IConfigurationExpression Expression { get; }
    }
}
