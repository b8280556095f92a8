/*
 * Describes how list items map to the listitem table: a display name, the table name, and an
 * ordered set of fields and one relationship. Each field and the relationship are tied to a column
 * and marked with type, length, required and key flags. The constructor does all the work, so each
 * new instance carries the same definition.
 */
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models.Default
{
    /// <summary>
    /// Data package model for list items (listitem).
    /// Does not specify certain fields needed for create/update of list items (CreatedBy, ModifiedBy, etc.)
    /// which are not generally transmitted with list items and are not used by mobile currently.
    /// </summary>
    internal class ListItemModel : Model
    {
        public ListItemModel()
        {
            // The model itself is flagged internationalizable, and only Title and Description
            // repeat that flag at field level.
            Name = "List Item";
            Internationalizable = true;
            TableName = "listitem";

            // identifier
            Add(new ModelField()
            {
                Name = "Id",
                FieldType = FieldType.Integer,
                Key = true,
                ReadOnly = true,
                Required = true,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "ListItemID"
            });

            // List Type is required and capped at 50 characters, the same cap as Code, which is
            // optional.
            Add(new ModelField()
            {
                Name = "List Type",
                FieldType = FieldType.Text,
                Length = 50,
                Required = true,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "ListTypeCode"
            });

            Add(new ModelField()
            {
                Name = "Code",
                FieldType = FieldType.Text,
                Length = 50,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "Code"
            });

            Add(new ModelField()
            {
                Name = "Title",
                FieldType = FieldType.Text,
                Length = 255,
                Required = true,
                Internationalizable = true,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "Item"
            });

            // No Length is given here, unlike the other text fields.
            Add(new ModelField()
            {
                Name = "Description",
                FieldType = FieldType.Text,
                Internationalizable = true,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "Description"
            });

            // Sequence maps to the ListOrder column and is optional.
            Add(new ModelField()
            {
                Name = "Sequence",
                FieldType = FieldType.Integer,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "ListOrder"
            });

            // Active is required, so every item must carry an explicit boolean.
            Add(new ModelField()
            {
                Name = "Active",
                FieldType = FieldType.Boolean,
                Required = true,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "Active"
            });

            // Parent is optional and single-valued (Minimum 0, Maximum 1), stored in the ParentID
            // column, so an item has at most one parent and may have none.
            Add(new ModelRelationship()
            {
                Name = "Parent",
                Minimum = 0,
                Maximum = 1,
                StorageType = ModelRelationshipStorageType.Local,
                ColumnName = "ParentID"
            });
        }
    }
}
