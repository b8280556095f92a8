namespace PrineVan.Mobile.Core.Storage.Orm
{
    /// <summary>
    /// A filter on entities; storages translate the implementations they know.
    /// </summary>
    public interface IEntityPredicateExpression
    {
    }
}
