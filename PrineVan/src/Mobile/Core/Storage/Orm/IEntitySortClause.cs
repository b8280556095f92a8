namespace PrineVan.Mobile.Core.Storage.Orm
{
    /// <summary>
    /// An order on entities; storages translate the implementations they know.
    /// </summary>
    public interface IEntitySortClause
    {
    }
}
