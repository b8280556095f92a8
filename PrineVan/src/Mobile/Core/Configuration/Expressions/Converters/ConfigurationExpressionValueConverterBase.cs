/*
 * Base for converters that produce one type: a generic request is answered only when the target
 * type equals TValue exactly, so a bool? request is not served by a bool converter. Other targets
 * yield false and the default, letting the composite converter try the next one.
 */
using PrineVan.Platform.Configuration.Expressions;

namespace PrineVan.Mobile.Core.Configuration.Expressions.Converters
{
	public abstract class ConfigurationExpressionValueConverterBase<TValue> : IConfigurationExpressionValueConverter
	{
		#region Protected methods

		protected abstract bool TryConvert<TFrom>(TFrom from, out TValue to);

		protected virtual bool TryConvert<TFrom, TTo>(TFrom from, out TTo to)
		{
			to = default(TTo);

			TValue value;
			if (typeof(TValue) == typeof(TTo) &&
				TryConvert<TFrom>(from, out value))
			{
				to = (TTo)(object)value;

				return true;
			}

			return false;
		}

		#endregion

		#region IConfigurationExpressionValueConverter

		bool IConfigurationExpressionValueConverter.TryConvert<TFrom, TTo>(TFrom from, out TTo to)
		{
			return this.TryConvert<TFrom, TTo>(from, out to);
		}

		#endregion
	}
}
