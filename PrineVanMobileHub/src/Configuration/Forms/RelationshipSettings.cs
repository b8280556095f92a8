/*
 * Relationship settings: the related entity's name, Minimum and Maximum as nullable integer
 * expressions, and optional Lookup and View objects. The XML provider leaves Lookup and View null
 * unless the matching child elements exist.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    public class RelationshipSettings : ContainerSettingsBase, IFormRelationshipSettings
    {
        public string EntityName { get; set; }
        public IConfigurationExpression<int?> Minimum { get; set; }
        public IConfigurationExpression<int?> Maximum { get; set; }
        public IFormRelationshipLookup Lookup { get; set; }
        public IFormRelationshipView View { get; set; }

        public RelationshipSettings()
            : base(null)
        {

        }

        public RelationshipSettings(IDictionary<string, IConfigurationExpression<string>> settings)
            : base(settings)
        {

        }
    }
}
