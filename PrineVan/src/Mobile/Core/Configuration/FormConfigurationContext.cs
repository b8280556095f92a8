/*
 * Exposes a form's values as configuration variables, keyed by each provider's value key with
 * leading variable indicator characters stripped and providers without a key skipped. Lookups
 * strip the same indicators from the requested name, so prefixed and bare names reach the same
 * entry, and the value is read through the provider's GetExpressionValue with the binding.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Configuration.Variables;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Core.Configuration
{
	public class FormConfigurationContext : IConfigurationContext
	{
		#region Private Attributes

		private IDictionary<string, IValueProvider> variables;

		#endregion

		public FormConfigurationContext(IEnumerable<IValueProvider> valueProviders)
		{
			variables = new Dictionary<string, IValueProvider>();

			RegisterVariables(valueProviders);
		}

		private void RegisterVariables(IEnumerable<IValueProvider> valueProviders)
		{
			// Caching forms values to be used
			foreach (var valueProvider in valueProviders)
			{
				if (valueProvider.ValueKey != null)
				{
					var key = VariableUtilities.RemoveVariableIndicator(valueProvider.ValueKey);

					// Disable replacing values for same keys for now
					if (!variables.ContainsKey(key))
					{
						variables.Add(key, valueProvider);
					}
				}
			}
		}

		#region IConfigurationContext

		public virtual bool GetVariableValue<TValue>(string variableName, string binding, out TValue result)
		{
			if (variableName != null)
			{
				var name = VariableUtilities.RemoveVariableIndicator(variableName);

				if (variables.ContainsKey(name))
				{
					result = variables[name].GetExpressionValue<TValue>(binding);
					return true;
				}
			}

			result = default(TValue);

			return false;
		}

		#endregion
	}
}
