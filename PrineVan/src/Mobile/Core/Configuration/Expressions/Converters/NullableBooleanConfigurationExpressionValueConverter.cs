/*
 * Converts with Convert.ToBoolean, so a null input yields false rather than null; null comes back
 * only when conversion throws.
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Expressions.Converters
{
	public class NullableBooleanConfigurationExpressionValueConverter : ConfigurationExpressionValueConverterBase<bool?>
	{
		protected override bool TryConvert<TFrom>(TFrom from, out bool? to)
		{
			try
			{
				to = Convert.ToBoolean(from);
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
