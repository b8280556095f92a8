/*
 * Converts with Convert.ToInt32, which rounds numbers to even, so 2.5 gives 2; a null input gives
 * 0, failures give int.MinValue.
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Expressions.Converters
{
	public class IntegerConfigurationExpressionValueConverter : ConfigurationExpressionValueConverterBase<int>
	{
		protected override bool TryConvert<TFrom>(TFrom from, out int to)
		{
			try
			{
				to = Convert.ToInt32(from);
				return true;
			}
			catch
			{
				to = int.MinValue;
				return false;
			}
		}
	}
}
