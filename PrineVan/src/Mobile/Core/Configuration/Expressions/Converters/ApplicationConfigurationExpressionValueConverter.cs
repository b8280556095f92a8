/*
 * Converts configuration expression values between types by routing each request through
 * converters registered for the target type. Instance builds one converter preloaded with string,
 * boolean, integer and Guid converters and their nullable variants, and Register adds more. A
 * conversion tries a direct cast for identical types, then each registered converter for the
 * target in registration order, then Convert.ChangeType, reporting false only when all of these
 * fail.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Expressions;

namespace PrineVan.Mobile.Core.Configuration.Expressions.Converters
{
	public sealed class ApplicationConfigurationExpressionValueConverter : IConfigurationExpressionValueConverter
	{
		private static IConfigurationExpressionValueConverter instance;
		/// <summary>
		/// Maps each output type to its converters in the order they were registered; one type can
		/// hold several.
		/// </summary>
		private ConcurrentDictionary<Type, List<IConfigurationExpressionValueConverter>> byOutput;

		private ApplicationConfigurationExpressionValueConverter()
		{
			byOutput = new ConcurrentDictionary<Type, List<IConfigurationExpressionValueConverter>>();
		}

		public void Register<TTo>(ConfigurationExpressionValueConverterBase<TTo> converter)
		{
			if (converter != null)
			{
				List<IConfigurationExpressionValueConverter> converters;

				if (!byOutput.TryGetValue(typeof(TTo), out converters))
				{
					converters = new List<IConfigurationExpressionValueConverter>();
					byOutput[typeof(TTo)] = converters;
				}

				converters.Add(converter);
			}
		}

		#region IConfigurationExpressionValueConverter

		bool IConfigurationExpressionValueConverter.TryConvert<TFrom, TTo>(TFrom from, out TTo to)
		{
			// Identical types pass straight through without consulting any converter, so even a
			// null input succeeds.
			if (typeof(TFrom) == typeof(TTo))
			{
				to = (TTo)(object)from;
				return true;
			}

			List<IConfigurationExpressionValueConverter> converters;

			if (byOutput.TryGetValue(typeof(TTo), out converters) && converters != null)
			{
				foreach (var c in converters)
				{
					if (c.TryConvert(from, out to))
					{
						return true;
					}
				}
			}

			// Fallback to default CLR conversions
			try
			{
				// Example: the string "42" requested as long has no registered converter, so
				// ChangeType parses it; "abc" throws and yields false with the default.
				to = (TTo)Convert.ChangeType(from, typeof(TTo));
				return true;
			}
			catch
			{
				to = default(TTo);
				return false;
			}
		}

		#endregion

		public static IConfigurationExpressionValueConverter Instance
		{
			get
			{
				if (instance == null)
				{
					var converter = new ApplicationConfigurationExpressionValueConverter();
					converter.Register(new StringConfigurationExpressionValueConverter());
					converter.Register(new BooleanConfigurationExpressionValueConverter());
					converter.Register(new IntegerConfigurationExpressionValueConverter());
					converter.Register(new NullableBooleanConfigurationExpressionValueConverter());
					converter.Register(new NullableIntegerConfigurationExpressionValueConverter());
					converter.Register(new GuidConfigurationExpressionValueConverter());
					converter.Register(new NullableGuidConfigurationExpressionValueConverter());
			
					instance = converter;
				}

				return instance;
			}
		}
	}
}
