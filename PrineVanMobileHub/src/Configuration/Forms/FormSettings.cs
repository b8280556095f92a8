/*
 * Form-level settings: the entity name and the state names string sit beside the keyed settings
 * dictionary, which the parameterless constructor passes to the base as null.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    public class FormSettings : ContainerSettingsBase, IFormSettings
    {
        public string EntityName { get; set; }
        public string StateNames { get; set; }

        public FormSettings()
            : base(null)
        {

        }

        public FormSettings(IDictionary<string, IConfigurationExpression<string>> settings)
            : base(settings)
        {

        }
    }
}
