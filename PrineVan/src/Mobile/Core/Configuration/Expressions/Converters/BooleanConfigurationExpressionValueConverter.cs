/*
 * Converts with Convert.ToBoolean, so a null input gives false with success; unparseable text such
 * as "yes" reports failure.
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Expressions.Converters
{
	public class BooleanConfigurationExpressionValueConverter : ConfigurationExpressionValueConverterBase<bool>
	{
		protected override bool TryConvert<TFrom>(TFrom from, out bool to)
		{
			try
			{
				to = Convert.ToBoolean(from);
				return true;
			}
			catch
			{
				to = false;
				return false;
			}
		}
	}
}
