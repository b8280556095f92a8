/*
 * Holds a form field's type, optional length and default-value expression alongside the keyed
 * settings kept by ContainerSettingsBase; the XML provider fills these properties after
 * construction.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    public class FieldSettings : ContainerSettingsBase, IFormFieldSettings
    {
        public FieldType FieldType { get; set; }
        public int? Length { get; set; }
        public IConfigurationExpression DefaultValue { get; set; }

        public FieldSettings()
            : base(null)
        {

        }

        public FieldSettings(IDictionary<string, IConfigurationExpression<string>> settings)
            : base(settings)
        {

        }
    }
}
