/*
 * Reads and writes typed settings in a private shared-preferences file named from the "settings"
 * prefix and an optional identifier. Reads go through the base class. Each write opens an editor,
 * puts one value and commits it before returning. The safe storage provider uses the
 * Android-specific prefix to namespace its own keys in this store.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Setting;

namespace PrineVan.Mobile.Droid.Application.Setting
{
	public class AndroidSettingProvider : BasePreferencesProvider, ISettingProvider
	{
		private const string SETTINGS_PREFIX = "settings";
		/// <summary>
		/// Safe storage builds its ciphertext and IV keys from this prefix, so changing it hides
		/// secrets that were already stored.
		/// </summary>
		public const string SETTINGS_ANDROID_SPECIFIC_PREFIX = "AndroidSetting_";

		protected override string PreferencesNamePrefix { get { return SETTINGS_PREFIX; } }

		public AndroidSettingProvider () : base () {}
		public AndroidSettingProvider (string identifier) : base (identifier) {}

		#region ISettingProvider interface

		bool ISettingProvider.TryGetTextValue (string setting, out string value)
		{
			return TryGetTextValue (setting, out value);
		}

		bool ISettingProvider.TryGetBooleanValue (string setting, out bool value)
		{
			return TryGetBooleanValue (setting, out value);
		}

		bool ISettingProvider.TryGetIntegerValue (string setting, out int value)
		{
			return TryGetIntegerValue (setting, out value);
		}

		bool ISettingProvider.TryGetDoubleValue (string setting, out double value)
		{
			return TryGetDoubleValue (setting, out value);
		}

		bool ISettingProvider.TryGetDateValue (string setting, out DateTime value)
		{
			return TryGetDateValue (setting, out value);
		}

		void ISettingProvider.SetTextValue (string setting, string value)
		{
			// The preferences are fetched from the application context on each call rather than
			// cached.
			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);
			var editor = sharedPrefs.Edit ();
			editor.PutString (setting, value);
			// Commit writes before returning, so a read right after this sees the new value.
			editor.Commit ();
		}

		void ISettingProvider.SetBooleanValue (string setting, bool value)
		{
			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);
			var editor = sharedPrefs.Edit ();
			editor.PutBoolean (setting, value);
			editor.Commit ();
		}

		void ISettingProvider.SetIntegerValue (string setting, int value)
		{
			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);
			var editor = sharedPrefs.Edit ();
			editor.PutInt (setting, value);
			editor.Commit ();
		}

		void ISettingProvider.SetDoubleValue (string setting, double value)
		{
			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);
			var editor = sharedPrefs.Edit ();
			// Doubles are stored as float, so precision is lost: 0.1 reads back as
			// 0.100000001490116.
			editor.PutFloat (setting, (float)value);
			editor.Commit ();
		}

		void ISettingProvider.SetDateValue (string setting, DateTime value)
		{
			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);
			var editor = sharedPrefs.Edit ();
			// The date is written with the application's date format and read back by
			// DateTime.TryParse in the base class, so the two must agree under the current
			// culture.
			editor.PutString (setting, value.ToString (VelocityApplication.GetSystemDateTimeFormat ()));
			editor.Commit ();
		}

		#endregion ISettingProvider interface
	}
}
