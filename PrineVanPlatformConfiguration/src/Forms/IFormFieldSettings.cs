/*
 * Field settings: a FieldType, an optional Length, and an untyped default-value expression
 * evaluated later.
 */
using PrineVan.Platform.Configuration;

namespace PrineVan.Platform.Configuration.Forms
{
    public interface IFormFieldSettings : IContainerSettings
    {
        FieldType FieldType { get; }
        int? Length { get; }
        IConfigurationExpression DefaultValue { get; }
    }
}
