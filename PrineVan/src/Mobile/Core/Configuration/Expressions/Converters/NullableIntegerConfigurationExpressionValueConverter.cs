/*
 * Converts with Convert.ToInt32, so a null input yields 0 rather than null; null comes back only
 * when conversion throws.
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Expressions.Converters
{
	public class NullableIntegerConfigurationExpressionValueConverter : ConfigurationExpressionValueConverterBase<int?>
	{
		protected override bool TryConvert<TFrom>(TFrom from, out int? to)
		{
			try
			{
				to = Convert.ToInt32(from);
				return true;
			}
			catch
			{
				to = null;
				return false;
			}
		}
	}
}
