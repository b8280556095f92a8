/*
 * Keeps track of which container controls depend on which configuration variables, and reapplies
 * configuration to those controls when a variable changes. Register files a container under each
 * variable name with the variable indicator removed. Consume then looks up the key exactly as
 * given and calls ApplyConfiguration on every container filed under it.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Configuration.Variables;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Core.UI.Controller
{
    public class ValueConsumerMapper : IValueConsumerMapper
    {
        /// <summary>
        /// A container registered twice under the same key is listed twice and is applied twice.
        /// </summary>
        private IDictionary<string, IList<IContainerControl>> ValueChangeConsumers;

        public ValueConsumerMapper()
        {
            ValueChangeConsumers = new Dictionary<string, IList<IContainerControl>>();
        }

        public void Register(IContainerControl container, IEnumerable<IConfigurationVariable> keys)
        {
            if (keys != null)
            {
                foreach (IConfigurationVariable key in keys)
                {
                    // Consume does not strip the indicator, so callers must pass the bare name.
                    string strippedKey = key.Name.RemoveVariableIndicator();
                    if (!ValueChangeConsumers.ContainsKey(strippedKey))
                    {
                        ValueChangeConsumers.Add(strippedKey, new List<IContainerControl>());
                    }
                    ValueChangeConsumers[strippedKey].Add(container);
                }
            }
        }

        public void Consume(string key, IConfigurationContext configContext)
        {
            IEnumerable<IContainerControl> consumerContainers = GetConsumerContainers(key);
            foreach (IContainerControl consumer in consumerContainers)
            {
                consumer.ApplyConfiguration(configContext);
            }
        }

        private IEnumerable<IContainerControl> GetConsumerContainers(string key)
        {
            // A null or unknown key gives an empty list, so Consume does nothing.
            if (key == null || !ValueChangeConsumers.ContainsKey(key))
            {
                IList<IContainerControl> containers = new List<IContainerControl>();
                return containers;
            }

            return ValueChangeConsumers[key];
        }
    }
}
