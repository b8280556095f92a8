/*
 * Chains several configuration contexts so a variable lookup asks each in turn and takes the first
 * that answers. Null entries are skipped, a null sequence acts as empty, and when nothing answers
 * the result is the default value with false.
 */
using System.Collections.Generic;
using System.Linq;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Core.Configuration
{
	public sealed class CompositeConfigurationContext : IConfigurationContext
	{
		#region Private Attributes

		private IEnumerable<IConfigurationContext> contexts;

		#endregion

		public CompositeConfigurationContext(IEnumerable<IConfigurationContext> values)
		{
			contexts = values ?? Enumerable.Empty<IConfigurationContext>();
		}

		public CompositeConfigurationContext(params IConfigurationContext[] values)
			: this ((IEnumerable<IConfigurationContext>)values)
		{
		}

		public bool GetVariableValue<TValue>(string name, string binding, out TValue result)
		{
		    if (contexts != null)
		    {
		        foreach (var context in contexts)
		        {
		            // Order sets precedence: an earlier context that returns true hides later ones
		            // holding the same name.
		            if (context != null &&
		                context.GetVariableValue(name, binding, out result))
		            {
		                return true;
		            }
		        }
		    }

			result = default(TValue);
			return false;
		}
	}
}
