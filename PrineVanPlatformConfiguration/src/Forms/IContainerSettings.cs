/*
 * Exposes a container's settings as string expressions looked up by key, plus the variables they
 * use.
 */
using System.Collections.Generic;

namespace PrineVan.Platform.Configuration.Forms
{
    public interface IContainerSettings
    {
        bool TryGetSettingConfigExpression(string key, out IConfigurationExpression<string> expression);
        IEnumerable<IConfigurationVariable> GetConfigExpressionSettingVariables();
    }
}
