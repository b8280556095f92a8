/*
 * Base for typed lookups in a private Android shared-preferences file whose name is built from a
 * subclass prefix and an optional identifier. Each read fetches the file and checks that the key
 * exists; if it does not, the read returns false with a default value. A fixed set of text keys is
 * answered from the device and the assembly instead of the file. A date that cannot be parsed may
 * be removed from the file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Data.Date;

namespace PrineVan.Mobile.Droid.Application.Setting
{
	public abstract class BasePreferencesProvider
	{
		#region Properties

		protected abstract string PreferencesNamePrefix { get; }
		/// <summary>
		/// This is computed on every access from the prefix and the ContextIdentifier set at
		/// construction.
		/// </summary>
		protected string SharedPreferencesName { get { return GetSharedPreferencesName (); } }
		protected virtual AndroidApplication.VelocityApplication VelocityApplication { get { return AndroidApplication.VelocityApplication.Current; } }

		protected IList<string> SpecialLookupPreferences { get; private set; }
		protected string ContextIdentifier { get; private set; }
		#endregion

		#region Constructors

		public BasePreferencesProvider () : base ()
		{
			Initialize ();
		}

		public BasePreferencesProvider (string identifier)
		{
			ContextIdentifier = identifier;
			Initialize ();
		}

		private void Initialize ()
		{
			// Only TryGetTextValue consults this list; the other typed readers go straight to the
			// file.
			SpecialLookupPreferences = new List<string> ();
			SpecialLookupPreferences.Add ("ApplicationVersion");
			SpecialLookupPreferences.Add ("DeviceModel");
			SpecialLookupPreferences.Add ("DeviceType");
			SpecialLookupPreferences.Add ("DeviceVersion");
		}

		#endregion

		/// <summary>
		/// Example: identifier abc with prefix settings gives com.velocity.abc.settings; a null or
		/// empty identifier gives com.velocity.settings.
		/// </summary>
		string GetSharedPreferencesName ()
		{
			if (!String.IsNullOrEmpty (ContextIdentifier)) {
				return String.Format ("com.velocity.{0}.{1}", ContextIdentifier, PreferencesNamePrefix);
			} else {
				return String.Format ("com.velocity.{0}", PreferencesNamePrefix);
			}
		}

		protected bool TryGetTextValue (string key, out string value)
		{
			// Special keys never reach the file, so a value stored under the same name is ignored.
			if (SpecialLookupPreferences.Contains (key)) {
				return TryGetSpecialLookupPreferenceTextValue (key, out value);
			}

			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);

			if (sharedPrefs.Contains (key)) {
				value = sharedPrefs.GetString (key, null);
				return true;
			}

			value = null;
			return false;
		}

		protected bool TryGetBooleanValue (string key, out bool value)
		{
			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);

			if (sharedPrefs.Contains (key)) {
				value = sharedPrefs.GetBoolean (key, false);
				return true;
			}

			value = false;
			return false;
		}

		protected bool TryGetIntegerValue (string key, out int value)
		{
			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);

			if (sharedPrefs.Contains (key)) {
				value = sharedPrefs.GetInt (key, 0);
				return true;
			}

			value = 0;
			return false;
		}

		protected bool TryGetDoubleValue (string key, out double value)
		{
			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);

			if (sharedPrefs.Contains (key)) {
				// The value is stored as a float, so widening it to double keeps the float's
				// rounding.
				value = Convert.ToDouble (sharedPrefs.GetFloat (key, 0));
				return true;
			}

			value = 0;
			return false;
		}

		protected bool TryGetDateValue (string key, out DateTime value)
		{
			ISharedPreferences sharedPrefs = global::Android.App.Application.Context.GetSharedPreferences (SharedPreferencesName, FileCreationMode.Private);

			if (sharedPrefs.Contains (key)) {
				// The default passed to GetString only applies if the key is missing, and the key
				// was just found.
				if (DateTime.TryParse (sharedPrefs.GetString (key, DateTime.MinValue.ToString (VelocityApplication.GetSystemDateTimeFormat ())), out value)) {
					return true;
				} else if (DateTimeUtilities.IsRegionalFormatProblem ("MM/dd/yyyy")) {
					// The caller will get System.DateTime.MinValue when the problem detected

					//Remove invalid value
					var editor = sharedPrefs.Edit ();
					// A value that fails to parse is deleted only when the regional-format check
					// reports a problem; otherwise it stays and every later read fails again.
					editor.Remove (key);
					editor.Commit ();
				}
			}

			value = DateTime.MinValue;
			return false;
		}

		private bool TryGetSpecialLookupPreferenceTextValue (string key, out string value)
		{
			switch (key) {
			case "ApplicationVersion":
				value = Assembly.GetExecutingAssembly ().GetName ().Version.ToString ();
				return true;
			case "DeviceModel":
				value = global::Android.OS.Build.Model;
				return true;
			case "DeviceType":
				value = "Android";
				return true;
			case "DeviceVersion":
				value = global::Android.OS.Build.VERSION.Release;
				return true;
			}

			value = null;
			return false;
		}
	}
}
