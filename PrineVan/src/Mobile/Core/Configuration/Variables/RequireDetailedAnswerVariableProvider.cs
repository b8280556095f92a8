/*
 * Returns a flag fixed at construction, ignoring the binding; bool and bool? receive it directly,
 * other types through Convert.ChangeType, so string gives "True" or "False".
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Variables
{
	public class RequireDetailedAnswerVariableProvider : IApplicationVariableProvider
	{
		private bool value;

		public RequireDetailedAnswerVariableProvider(bool value)
		{
			this.value = value;
		}

		public TValue GetValue<TValue>(string binding)
		{
			var valueType = typeof(TValue);

			if (valueType != typeof(bool) &&
				valueType != typeof(bool?))
			{
				return (TValue)Convert.ChangeType(value, valueType);
			}

			return (TValue)(object)value;
		}
	}
}
