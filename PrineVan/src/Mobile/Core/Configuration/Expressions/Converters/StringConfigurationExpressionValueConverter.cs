/*
 * Turns any value into its string form with Convert.ToString; a null input becomes an empty string
 * rather than null.
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Expressions.Converters
{
	public class StringConfigurationExpressionValueConverter : ConfigurationExpressionValueConverterBase<string>
	{
		protected override bool TryConvert<TFrom>(TFrom from, out string to)
		{
			try
			{
				to = Convert.ToString(from);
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
