/*
 * Sorts by a model field; the direction is itself an expression evaluated later.
 */
namespace PrineVan.Platform.Configuration.Models
{
    public interface IModelFieldSortClause : IModelExpression<IModelField>
    {
        IConfigurationExpression<bool> Ascending { get; }
    }
}
