/*
 * Registers a container with the configuration variables it uses, which is the same type that
 * IContainerControl.GetDependentFields returns, and consumes a value key in a configuration
 * context.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Core.UI.Controller
{
    public interface IValueConsumerMapper
    {
        void Register(IContainerControl container, IEnumerable<IConfigurationVariable> variables);

        void Consume(string key, IConfigurationContext configContext);
    }
}
