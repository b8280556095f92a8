/*
 * Parses the value's string form as a Guid; a null input becomes empty text, which fails, so it
 * returns null with false.
 */
using System;

namespace PrineVan.Mobile.Core.Configuration.Expressions.Converters
{
	public class NullableGuidConfigurationExpressionValueConverter : ConfigurationExpressionValueConverterBase<Guid?>
	{
		protected override bool TryConvert<TFrom>(TFrom from, out Guid? to)
		{
			try
			{
				to = new Guid(Convert.ToString(from));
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
