/*
 * Links to another model with optional count limits; storage may be a column, related column,
 * junction or attribute, named by the matching properties.
 */
namespace PrineVan.Platform.Configuration.Models
{
    public interface IModelRelationship : IModelComponent
    {
        string Name { get; }
        int? Minimum { get; }
        int? Maximum { get; }
        IModel Model { get; }
        ModelRelationshipStorageType StorageType { get; }
        string ColumnName { get; }
        string AttributeName { get; }
        string AttributeType { get; }
    }
}
