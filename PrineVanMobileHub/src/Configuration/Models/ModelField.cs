/*
 * A plain settable implementation of the platform field description, used by the default models
 * and the XML provider. It does no validation itself, so an empty name is first caught when the
 * field is passed to Model.Add.
 */
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    public class ModelField : IModelField
    {
        public string Name { get; set; }
        public PrineVan.Platform.Configuration.FieldType FieldType { get; set; }
        public bool Key { get; set; }
        public bool ReadOnly { get; set; }
        public bool Required { get; set; }
        /// <summary>
        /// Null means no length was set; the default models set it only on text fields.
        /// </summary>
        public int? Length { get; set; }
        public bool Internationalizable { get; set; }
        public ModelFieldStorageType StorageType { get; set; }
        public string ColumnName { get; set; }
        public string AttributeName { get; set; }
        public string AttributeType { get; set; }
    }
}
