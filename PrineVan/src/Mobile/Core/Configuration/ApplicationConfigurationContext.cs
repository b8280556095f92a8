/*
 * Holds application-level variables by name and answers configuration lookups by handing them to
 * the registered provider. Providers are registered first; GetVariableValue then finds one by
 * exact, case-sensitive name and asks it for a value shaped by the binding, returning false with
 * the default when the name is empty or unknown.
 */
using System.Collections.Concurrent;
using PrineVan.Mobile.Core.Configuration.Variables;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Core.Configuration
{
	public sealed class ApplicationConfigurationContext : IConfigurationContext
	{
		#region Private Attributes

		private ConcurrentDictionary<string, IApplicationVariableProvider> variables;

		#endregion

		public ApplicationConfigurationContext()
		{
			variables = new ConcurrentDictionary<string, IApplicationVariableProvider>();
		}

		#region Public

		public void RegisterVariable(string name, IApplicationVariableProvider valueProvider)
		{
			if (!string.IsNullOrEmpty(name) && 
				valueProvider != null)
			{
				// TryAdd keeps the first provider registered under a name, and later registrations
				// with the same name are silently ignored.
				variables.TryAdd(name, valueProvider);
			}
		}

		#endregion

		#region IConfigurationContext

		public bool GetVariableValue<TValue>(string name, string binding, out TValue result)
		{
			result = default(TValue);

			IApplicationVariableProvider variableProvider;
			if (string.IsNullOrEmpty(name) || 
				!variables.TryGetValue(name, out variableProvider))
			{
				return false;
			};

			result = variableProvider.GetValue<TValue>(binding);
			return true;
		}

		#endregion
	}
}
