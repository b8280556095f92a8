/*
 * Base for variables backed by one DateTime: subclasses supply the moment, and GetValue returns it
 * as DateTime or DateTime?, or converts it with Convert.ChangeType for other targets, such as a
 * culture-formatted string.
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Variables
{
	public abstract class DateTimeApplicationVariableProviderBase : IApplicationVariableProvider
	{
		protected abstract DateTime GetValue();

		protected virtual TValue GetValue<TValue>(string binding)
		{
			// NOTE: Intentionally ignoring binding for this implementation
			var value = this.GetValue();
			var valueType = typeof(TValue);

			if (valueType != typeof(DateTime) &&
				valueType != typeof(DateTime?))
			{
				return (TValue)Convert.ChangeType(value, valueType);
			}
				
			return (TValue)(object)value;
		}

		#region IApplicationVariableProvider Implementation

		TValue IApplicationVariableProvider.GetValue<TValue>(string binding)
		{
			return this.GetValue<TValue>(binding);
		}

		#endregion
	}
}
