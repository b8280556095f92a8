/*
 * A base for container settings that wraps an optional dictionary of named string configuration
 * expressions. It offers lookup by key and a flattened list of the variables used by all the
 * expressions. A null dictionary is accepted and behaves as empty.
 */
using System.Collections.Generic;
using System.Linq;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    /// <summary>
    /// Base class for form element settings.
    /// </summary>
    public abstract class ContainerSettingsBase : IContainerSettings
    {
        IDictionary<string, IConfigurationExpression<string>> settings;

        public ContainerSettingsBase(IDictionary<string, IConfigurationExpression<string>> settings)
        {
            this.settings = settings;
        }

        public virtual bool TryGetSettingConfigExpression(string key, out IConfigurationExpression<string> expression)
        {            
            expression = null;

            if (settings != null)
            {
                return settings.TryGetValue(key, out expression);
            }
            else
            {
                return false;
            }            
        }

        public IEnumerable<IConfigurationVariable> GetConfigExpressionSettingVariables()
        {
            if (settings == null)
            {
                return Enumerable.Empty<IConfigurationVariable>();
            }

            // SelectMany is deferred, so the variables are gathered when the result is enumerated,
            // from the dictionary contents at that moment.
            return settings.SelectMany(s => s.Value.Variables);
        }
    }
}
