
/*
 * Declares the Location model by hand. It has the same Id, Code, Title and Active columns on the
 * location table as AgencyModel, plus a Parent relationship stored in ParentLocationID. All fields
 * are added before the relationship, and every Add goes through the model's shared name set.
 */
namespace PrineVan.Mobile.Hub.Configuration.Models.Default
{
    using Platform = PrineVan.Platform.Configuration.Models;

    /// <summary>
    /// Built-in Location model, defined by hand rather than loaded from XML.
    /// </summary>
    internal class LocationModel : Model
    {
        public LocationModel()
        {
            Name = "Location";
            // The model is marked Internationalizable, and so is its Title field; Code and Active
            // carry no such flag.
            Internationalizable = true;
            TableName = "location";

            // As in the other built-in models, the key is a required, read-only Number, which
            // GetRuntimeType turns into int?.
            Add(new ModelField()
            {
                Name = "Id",
                FieldType = PrineVan.Platform.Configuration.FieldType.Number,
                Key = true,
                ReadOnly = true,
                Required = true,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "LocationID"
            });

            // Code is optional AnsiText, so it maps to string, and its Required flag has no effect
            // on the runtime type.
            Add(new ModelField()
            {
                Name = "Code",
                FieldType = PrineVan.Platform.Configuration.FieldType.AnsiText,
                Length = 50,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "LocationCode"
            });

            Add(new ModelField()
            {
                Name = "Title",
                FieldType = PrineVan.Platform.Configuration.FieldType.AnsiText,
                Length = 255,
                Required = true,
                Internationalizable = true,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "Location"
            });

            // Active is a required Bit, so the nullable flag is true and it maps to bool?.
            Add(new ModelField()
            {
                Name = "Active",
                FieldType = PrineVan.Platform.Configuration.FieldType.Bit,
                Required = true,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "Active"
            });

            // Self-reference to at most one parent location, stored in ParentLocationID. No
            // ModelName is set, so reading the Model property passes an empty name and throws.
            Add(new ModelRelationship()
            {
                Name = "Parent",
                Minimum = 0,
                Maximum = 1,
                StorageType = Platform.ModelRelationshipStorageType.Column,
                ColumnName = "ParentLocationID"
            });
        }
    }
}
