/*
 * Describes image attachments as a fixed model. The constructor names it, points it at the
 * attachment table and registers eight fields in order through Model.Add. Most fields map to
 * columns, while the pixel dimensions come from named attributes. Nothing is read from XML, so
 * changing the model means editing this constructor.
 */
using System;

namespace PrineVan.Mobile.Hub.Configuration.Models.Default
{
    using Platform = PrineVan.Platform.Configuration.Models;

    /// <summary>
    /// Built-in Image model stored in the attachment table.
    /// </summary>
    internal class ImageModel : Model
    {
        /// <summary>
        /// Each Add checks the name against the model's ordinal, case-sensitive name set. A
        /// repeated name throws InvalidOperationException and the constructor fails.
        /// </summary>
        public ImageModel()
        {
            Name = "Image";
            TableName = "attachment";

            // The key is a required Number, so GetRuntimeType passes true as the nullable flag and
            // returns int? rather than int.
            Add(new ModelField()
            {
                Name = "Id",
                FieldType = PrineVan.Platform.Configuration.FieldType.Number,
                Key = true,
                Required = true,
                ReadOnly = true,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "AttachmentID"
            });

            // The field is exposed as "Name" but is stored in the FileName column, with a declared
            // length of 255.
            Add(new ModelField()
            {
                Name = "Name",
                FieldType = PrineVan.Platform.Configuration.FieldType.AnsiText,
                Length = 255,
                Required = true,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "FileName"
            });

            // The name contains a space, and the name set compares ordinally, so "Media Type" and
            // "MediaType" count as different names.
            Add(new ModelField()
            {
                Name = "Media Type",
                FieldType = PrineVan.Platform.Configuration.FieldType.AnsiText,
                Length = 255,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "MimeType"
            });

            // No Length is set, so this text field keeps the ModelField default for Length.
            Add(new ModelField()
            {
                Name = "Description",
                FieldType = PrineVan.Platform.Configuration.FieldType.AnsiText,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "Description"
            });

            // Blob maps to byte[] whatever the Required flag says.
            Add(new ModelField()
            {
                Name = "Data",
                FieldType = PrineVan.Platform.Configuration.FieldType.Blob,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "Data"
            });

            // The byte length of the data is held as a Number, which maps to a 32-bit int.
            Add(new ModelField()
            {
                Name = "Size",
                FieldType = PrineVan.Platform.Configuration.FieldType.Number,
                StorageType = Platform.ModelFieldStorageType.Column,
                ColumnName = "DataLength"
            });

            // Width and height are stored as named attributes rather than columns, so ColumnName
            // stays null. The same applies to Height below.
            Add(new ModelField()
            {
                Name = "Width",
                FieldType = PrineVan.Platform.Configuration.FieldType.Number,
                StorageType = Platform.ModelFieldStorageType.Attribute,
                AttributeName = "Image Width"
            });

            // The field is not Required, so it maps to plain int rather than int?.
            Add(new ModelField()
            {
                Name = "Height",
                FieldType = PrineVan.Platform.Configuration.FieldType.Number,
                StorageType = Platform.ModelFieldStorageType.Attribute,
                AttributeName = "Image Height"
            });
        }
    }
}
