/*
 * Describes a model field: its type, its key, read-only and required flags, an optional length,
 * and its storage as either a table column or an attribute.
 */
namespace PrineVan.Platform.Configuration.Models
{
    public interface IModelField : IModelComponent
    {
        string Name { get; }
        FieldType FieldType { get; }
        bool Key { get; }
        bool ReadOnly { get; }
        bool Required { get; }
        int? Length { get; }
        bool Internationalizable { get; }
        /// <summary>
        /// Column storage goes with ColumnName, Attribute storage with AttributeName and
        /// AttributeType.
        /// </summary>
        ModelFieldStorageType StorageType { get; }
        string ColumnName { get; }
        string AttributeName { get; }
        string AttributeType { get; }
    }
}
