using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Container.Setting
{
	public static class ContainerSettingExtensions
	{
		/// <summary>
		/// Try to retrieve the specified configuration setting from the container's settings
		/// and convert/evaulate it into a string
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool TryGetTextSetting(this IContainerSettings settings, string key, out string value)
		{
			return TryGetTextSetting(settings, key, null, out value);
		}

		/// <summary>
		/// Try to retrieve the specified configuration setting from the container's settings
		/// and convert/evaulate it into a string
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="key"></param>
		/// <param name="context">The optional context for evaulation.</param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool TryGetTextSetting(this IContainerSettings settings, string key, IConfigurationContext context, out string value)
		{
			// A null settings object or empty key reports not found instead of throwing.
			if (settings == null || string.IsNullOrEmpty(key))
			{
				value = null;
				return false;
			}

			IConfigurationExpression<string> expression;
			// A key that is present but maps to a null expression is treated the same as a missing
			// key.
			if (settings.TryGetSettingConfigExpression(key, out expression) && expression != null)
			{
				// Context may be null when called through the overload without one; the expression
				// is evaluated each call, not cached.
				value = expression.Evaluate(context);
				// Returns true even when evaluation yields null, so callers must still check the
				// value.
				return true;
			}

			value = null;
			return false;
		}

		/// <summary>
		/// Try to retrieve the specified configuration setting from the container's settings
		/// and convert/evaulate it into a boolean (nullable)
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool TryGetBooleanSettings(this IContainerSettings settings, string key, out bool? value)
		{
			return TryGetBooleanSettings(settings, key, null, out value);
		}

		/// <summary>
		/// Try to retrieve the specified configuration setting from the container's settings
		/// and convert/evaulate it into a boolean (nullable)
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="key"></param>
		/// <param name="context">The optional context for evaulation.</param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool TryGetBooleanSettings(this IContainerSettings settings, string key, IConfigurationContext context, out bool? value)
		{
			string raw;
			if (TryGetTextSetting(settings, key, context, out raw))
			{
				var converter = new BooleanDataConverter<string>();
				// The converter decides both the return value and the out value; the text lookup's
				// success alone is not reported.
				return converter.ConvertFrom(raw, out value);
			}

			value = null;
			return false;
		}

		/// <summary>
		/// Try to retrieve the specified configuration setting from the container's settings
		/// and convert/evaulate it into an integer (nullable)
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool TryGetIntegerSettings(this IContainerSettings settings, string key, out int? value)
		{
			return TryGetIntegerSettings(settings, key, null, out value);
		}

		/// <summary>
		/// Try to retrieve the specified configuration setting from the container's settings
		/// and convert/evaulate it into an integer (nullable)
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="key"></param>
		/// <param name="context">The optional context for evaulation.</param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool TryGetIntegerSettings(this IContainerSettings settings, string key, IConfigurationContext context, out int? value)
		{
			string raw;
			if (TryGetTextSetting(settings, key, context, out raw))
			{
				var converter = new IntegerDataConverter<string>();
				return converter.ConvertFrom(raw, out value);
			}

			value = null;
			return false;
		}

	}
}
