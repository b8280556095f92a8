
/*
 * Defines the built-in Agency model, which stores its records in the location table and is marked
 * internationalizable. The constructor sets the model properties and then adds four column-backed
 * fields through Model.Add. Add rejects an empty or repeated name, so each field name here must
 * stay unique within the model.
 */
namespace PrineVan.Mobile.Hub.Configuration.Models.Default
{
    using Platform = PrineVan.Platform.Configuration.Models;

    internal class AgencyModel : Model
    {
        public AgencyModel()
        {
            Name = "Agency";
            Internationalizable = true;
            TableName = "location";

            // The key is a read-only, required Number field held in the LocationID column.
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

            Add(new ModelField()
            {
                Name = "Code",
                FieldType = PrineVan.Platform.Configuration.FieldType.AnsiText,
                Length = 50,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "LocationCode"
            });

            // Title is the only field flagged internationalizable. It is also required and limited
            // to 255 characters.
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
