using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models.Default
{
    /// <summary>
    /// Data package model for Unit (ref_unit).
    /// Does not specify certain fields needed for create/update of units (CreatedBy, ModifiedBy, etc.)
    /// which are not generally transmitted with unit data and are not used by mobile currently.
    /// </summary>
    internal class UnitModel : Model
    {
        /// <summary>
        /// Builds the model definition in the constructor, so each new instance carries the full
        /// field list for the ref_unit table.
        /// </summary>
        public UnitModel()            
        {
            Name = "Unit";
            // TableName is the storage table, while Name is the model's display identity; changing
            // either changes which data the model binds to.
            TableName = "ref_unit";

            // identifier
            Add(new ModelField()
            {
                Name = "Code",
                FieldType = FieldType.Text,
                Length = 3,
                Key = true,
                Required = true,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "UnitCode"
            });

            // Field Name and ColumnName match here, but only ColumnName ties the field to storage.
            Add(new ModelField()
            {
                Name = "Unit",
                FieldType = FieldType.Text,
                Length = 50,
                Required = true,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "Unit"
            });

            // Symbol is required and limited to 50 characters like Unit, so an empty or missing
            // symbol fails validation.
            Add(new ModelField()
            {
                Name = "Symbol",
                FieldType = FieldType.Text,
                Length = 50,
                Required = true,
                StorageType = ModelFieldStorageType.Local,
                ColumnName = "Symbol"
            });

            // bi-directional relationship to unit type path
            Add(new ModelRelationship()
            {
                Name = "Unit Type",
                Minimum = 0,
                Maximum = 1,
                StorageType = ModelRelationshipStorageType.Local,
                ColumnName = "UnitTypeID",
            });
        }        
    }
}
