/*
 * Read-only access to values in the "properties" shared-preferences file. Each interface member
 * forwards to the shared base lookup, so text lookups of special keys such as ApplicationVersion
 * and DeviceModel are answered from the device and assembly rather than from stored data.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using PrineVan.Mobile.Core.Setting;

namespace PrineVan.Mobile.Droid.Application.Setting
{
	public class AndroidPropertyProvider : BasePreferencesProvider, IPropertyProvider
	{
		public const string PROPERTIES_PREFIX = "properties";

		protected override string PreferencesNamePrefix { get { return PROPERTIES_PREFIX; } }

		public AndroidPropertyProvider () : base () {}
		/// <summary>
		/// The identifier scopes the file; for example, identifier abc gives
		/// com.velocity.abc.properties.
		/// </summary>
		public AndroidPropertyProvider (string identifier) : base (identifier) {}

		#region IPropertyProvider

		/// <summary>
		/// Explicit implementation keeps these members off the class's public surface.
		/// </summary>
		bool IPropertyProvider.TryGetTextValue (string property, out string value)
		{
			return TryGetTextValue (property, out value);
		}

		bool IPropertyProvider.TryGetBooleanValue (string property, out bool value)
		{
			return TryGetBooleanValue (property, out value);
		}

		bool IPropertyProvider.TryGetIntegerValue (string property, out int value)
		{
			return TryGetIntegerValue (property, out value);
		}

		bool IPropertyProvider.TryGetDoubleValue (string property, out double value)
		{
			return TryGetDoubleValue (property, out value);
		}

		bool IPropertyProvider.TryGetDateValue (string property, out DateTime value)
		{
			return TryGetDateValue (property, out value);
		}

		#endregion IPropertyProvider interface
	}
}
