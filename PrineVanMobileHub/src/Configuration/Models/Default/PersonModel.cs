/*
 * Defines the built-in Person model over the person table, with a Guid key, an optional display
 * name and a required active flag, all stored as columns. Unlike Agency, it leaves
 * Internationalizable at its default of false.
 */
using System;

namespace PrineVan.Mobile.Hub.Configuration.Models.Default
{
    using Platform = PrineVan.Platform.Configuration.Models;

    internal class PersonModel : Model
    {
        public PersonModel()
        {
            Name = "Person";
            TableName = "person";

            Add(new ModelField()
            {
                Name = "Id",
                FieldType = PrineVan.Platform.Configuration.FieldType.Guid,
                Key = true,
                ReadOnly = true,
                Required = true,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "PersonID"
            });

            // The field name contains a space that its column name lacks. Name lookups elsewhere
            // ignore case but not spaces, so callers must use "Display Name" as written.
            Add(new ModelField()
            {
                Name = "Display Name",
                FieldType = PrineVan.Platform.Configuration.FieldType.AnsiText,
                Length = 255,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "DisplayName"
            });

            Add(new ModelField()
            {
                Name = "Active",
                FieldType = PrineVan.Platform.Configuration.FieldType.Bit,
                Required = true,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "Active"
            });
        }
    }
}
